/*
 * Declares a data-access contract with two kinds of methods: query methods that take filter and
 * ordering strings and return lists of model objects, and write methods that take a model or a key
 * and return a bool. Implementations do the actual storage work.
 */
using System.Collections.Generic;
using Jump.Model;

namespace Jump.IDAL
{
    /// <summary>
    /// Every filter, date and ordering argument is a plain string, so each implementation decides
    /// how to parse values and what to do with empty or null ones.
    /// </summary>
    public interface IJumpDAL
    {
        List<MCustomer> CustAllList(string CustName, string CustTel, string CustMemo, string CustEdu, string CustSchool, string CustYear, string CustMisu, string CustAddr, string CustOrderby1, string CustOrderby2, string CustGubun);
        /// <summary>
        /// CustRegList, PreRegList and RollList have identical parameter lists, so a caller can
        /// pass the same filter values to any of them.
        /// </summary>
        List<TempModel> CustRegList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2);
        List<TempModel> PreRegList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2);
        List<TempModel> RollList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string RegStDate1, string RegStDate2, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2);
        List<YearModel> YearRegList(string CustName, string CustTel, string CustEdu, string RegStDate, string CustSchool, string CustYear, string CustMisu, string CustOrderby1, string CustOrderby2);
        List<MCustomer> CustList(string FindStr, string CustEdu, string Gubun);
        bool Add_MCust(ViewModel mCustomer);
        /// <summary>
        /// PassList, LevelList and PyoList likewise share one parameter list, which swaps the misu
        /// filter for pass and level filters.
        /// </summary>
        List<TempModel> PassList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2);
        List<TempModel> LevelList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2);
        List<TempModel> PyoList(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustPass, string CustLevel, string CustOrderby1, string CustOrderby2);
        List<TempModel> LevelNumber(string RegDate1, string RegDate2, string CustName, string CustTel, string CustEdu, string CustSchool, string CustMisu);
        List<TempModel> RegAll(string RegDate, string CustEdu);
        List<TempModel> NumberList(string CustLevel);
        List<Code_Sawon> Sawon_List(string SawonName, string SawonLevel, bool all, int loginKey);
        /// <summary>
        /// The bool result is all the contract reports back, so callers get no error detail on
        /// failure.
        /// </summary>
        bool Add_Sawon(Code_Sawon sawon);
        bool Modify_Sawon(Code_Sawon sawon);
        bool Delete_Sawon(int sawonNo);
    }
}
