/*
 * One member's registration for one class, starting in a given month. MCR_Cust holds the member's
 * MCustomer.MCust_ID, MCR_Code holds an MCodeItem.MC_Code, and MCR_Misu holds the part still owed.
 */
using System.ComponentModel.DataAnnotations;

namespace Jump.Model
{
    // 월별 수강등록
    public class MCustReg
    {
        [Key]
        public int MCR_No { get; set; }
        public int MCR_Cust { get; set; }
        public string MCR_Code { get; set; }
        public string MCR_Date { get; set; }
        public string MCR_StDate { get; set; }
        public string MCR_FiDate { get; set; }
        public string MCR_Time { get; set; }
        public string MCR_Week { get; set; }
        public string MCR_AmtDate { get; set; }
        public string MCR_Memo { get; set; }
        public double MCR_Amt { get; set; }
        public double MCR_Misu { get; set; }
    }
}
