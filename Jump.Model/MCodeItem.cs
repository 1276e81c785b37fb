/*
 * One class with its code, name, time, weekdays and amount, keyed by MC_No.
 */
using System.ComponentModel.DataAnnotations;

namespace Jump.Model
{
    // 에듀(수강반): MC_Week는 월요일부터 7자리 "0"/"1"
    public class MCodeItem
    {
        [Key]
        public int MC_No { get; set; }
        public string MC_Code { get; set; }
        public string MC_Name { get; set; }
        public string MC_Time { get; set; }
        /// <summary>
        /// "1010100" means Monday, Wednesday and Friday.
        /// </summary>
        public string MC_Week { get; set; }
        public double MC_Amt { get; set; }
    }
}
