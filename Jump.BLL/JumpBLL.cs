/*
 * Business-layer facade made of two parts. Static lookup tables map the codes stored in the data
 * to the labels shown on screen, and the member screen and JumpDAL both use their keys. Instance
 * methods pass their arguments unchanged to the IJumpDAL given to the constructor and return its
 * result, adding no checks or caching of their own.
 */
using System.Collections.Generic;
using Jump.IDAL;
using Jump.Model;

namespace Jump.BLL
{
    public class JumpBLL
    {
        // 목록 화면의 선택값: 키는 JumpDAL이 읽는 값, 값은 화면에 보이는 이름
        public static readonly Dictionary<string, string> Orders = new Dictionary<string, string>
        {
            { "Name", "회원명" }, { "School", "학교명" }, { "Year", "학년" }, { "Misu", "미수금액" },
            { "Date", "등록일/평가일" }, { "StDate", "시작일" }, { "Level", "급수" }, { "Edu", "등록종목" }
        };
        /// <summary>
        /// Keys are the CustMisu filter values: JumpDAL keeps a positive balance for "1", zero or
        /// less for "0", and applies no filter for anything else.
        /// </summary>
        public static readonly Dictionary<string, string> Misus = new Dictionary<string, string> { { "1", "미수있음" }, { "0", "미수없음" } };
        /// <summary>
        /// Codes stored in MCust_Gubun; the member screen offers "0" and "1" with these labels in
        /// its selects.
        /// </summary>
        public static readonly Dictionary<string, string> Gubuns = new Dictionary<string, string> { { "0", "수강" }, { "1", "비수강" } };
        /// <summary>
        /// JumpDAL counts only MCT_Pass "1" as a pass, and its test lists label every other value
        /// 불합격.
        /// </summary>
        public static readonly Dictionary<string, string> Passes = new Dictionary<string, string> { { "1", "합격" }, { "2", "불합격" } };
        /// <summary>
        /// Entries run in ascending JumpDAL.LevelRank order, from rank 1 for "10" to rank 13 for
        /// "13"; the member screen's level grid needs a __levelCells entry for every key.
        /// </summary>
        public static readonly Dictionary<string, string> Levels = new Dictionary<string, string>
        {
            { "10", "10급" }, { "9", "9급" }, { "8", "8급" }, { "7", "7급" }, { "6", "6급" }, { "5", "5급" }, { "4", "4급" },
            { "3", "3급" }, { "2", "2급" }, { "1", "1급" }, { "11", "마스터 1단" }, { "12", "마스터 2단" }, { "13", "마스터 3단" }
        };

        /// <summary>
        /// Set once in the constructor; every instance method calls through it.
        /// </summary>
        private readonly IJumpDAL _dal;

        public JumpBLL(IJumpDAL dal)
        {
            _dal = dal;
        }

        public List<MCustomer> CustAllList(string CustName, string CustTel, string CustMemo, string CustEdu, string CustSchool, string CustYear, string CustMisu, string CustAddr, string CustOrderby1, string CustOrderby2, string CustGubun)
        {
            return _dal.CustAllList(CustName, CustTel, CustMemo, CustEdu, CustSchool, CustYear, CustMisu, CustAddr, CustOrderby1, CustOrderby2, CustGubun);
        }

        /// <summary>
        /// CustRegList, PreRegList and RollList take the same filter set, which JumpDAL applies
        /// through one shared registration query, but each returns a different column layout.
        /// </summary>
        public List<TempModel> CustRegList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2)
        {
            return _dal.CustRegList(RegDate1, RegDate2, CustName, CustTel, CustEdu, RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu, CustOrderby1, CustOrderby2);
        }

        public List<TempModel> PreRegList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2)
        {
            return _dal.PreRegList(RegDate1, RegDate2, CustName, CustTel, CustEdu, RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu, CustOrderby1, CustOrderby2);
        }

        public List<TempModel> RollList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2)
        {
            return _dal.RollList(RegDate1, RegDate2, CustName, CustTel, CustEdu, RegStDate1, RegStDate2, CustSchool, CustYear, CustMisu, CustOrderby1, CustOrderby2);
        }

        /// <summary>
        /// Takes a single RegStDate, the first of the twelve months reported.
        /// </summary>
        public List<YearModel> YearRegList(string CustName, string CustTel, string CustEdu, string RegStDate, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2)
        {
            return _dal.YearRegList(CustName, CustTel, CustEdu, RegStDate, CustSchool, CustYear, CustMisu, CustOrderby1, CustOrderby2);
        }

        /// <summary>
        /// Gubun chooses what FindStr searches; JumpDAL.CustList decides which values are
        /// recognised.
        /// </summary>
        public List<MCustomer> CustList(string FindStr, string CustEdu, string Gubun)
        {
            return _dal.CustList(FindStr, CustEdu, Gubun);
        }

        /// <summary>
        /// True when the save wrote at least one row.
        /// </summary>
        public bool Add_MCust(ViewModel mCustomer)
        {
            return _dal.Add_MCust(mCustomer);
        }

        /// <summary>
        /// PassList and LevelList return identical rows from JumpDAL; PyoList returns the same rows
        /// reordered by test date, with Int3 renumbered.
        /// </summary>
        public List<TempModel> PassList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2)
        {
            return _dal.PassList(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustPass, CustLevel, CustOrderby1, CustOrderby2);
        }

        public List<TempModel> LevelList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2)
        {
            return _dal.LevelList(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustPass, CustLevel, CustOrderby1, CustOrderby2);
        }

        public List<TempModel> PyoList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2)
        {
            return _dal.PyoList(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustPass, CustLevel, CustOrderby1, CustOrderby2);
        }

        /// <summary>
        /// Returns a list holding exactly one row of per-level pass counts.
        /// </summary>
        public List<TempModel> LevelNumber(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustMisu)
        {
            return _dal.LevelNumber(RegDate1, RegDate2, CustName, CustTel, CustEdu, CustSchool, CustMisu);
        }

        /// <summary>
        /// Lists registrations starting in RegDate's month, each paired with its test for that
        /// start date if one exists.
        /// </summary>
        public List<TempModel> RegAll(string RegDate, string CustEdu)
        {
            return _dal.RegAll(RegDate, CustEdu);
        }

        public List<TempModel> NumberList(string CustLevel)
        {
            return _dal.NumberList(CustLevel);
        }

        public List<Code_Sawon> Sawon_List(string SawonName, string SawonLevel, bool all, int loginKey)
        {
            return _dal.Sawon_List(SawonName, SawonLevel, all, loginKey);
        }

        public bool Add_Sawon(Code_Sawon sawon)
        {
            return _dal.Add_Sawon(sawon);
        }

        /// <summary>
        /// Returns false when no staff row has that number; otherwise every column is overwritten
        /// from sawon.
        /// </summary>
        public bool Modify_Sawon(Code_Sawon sawon)
        {
            return _dal.Modify_Sawon(sawon);
        }

        /// <summary>
        /// Returns false when the number is unknown.
        /// </summary>
        public bool Delete_Sawon(int sawonNo)
        {
            return _dal.Delete_Sawon(sawonNo);
        }
    }
}
