/*
 * One level test taken by a member, linked through MCT_Cust to MCustomer.MCust_ID. Level, pass and
 * number are all strings, and MCT_Number may be empty.
 */
using System.ComponentModel.DataAnnotations;

namespace Jump.Model
{
    // 급수평가: MCT_Level "1".."10" 1급..10급, "11".."13" 마스터 1..3단; MCT_Pass "1" 합격, "2" 불합격
    public class MCustTrain
    {
        [Key]
        public int MCT_No { get; set; }
        public int MCT_Cust { get; set; }
        public string MCT_Code { get; set; }
        public string MCT_Level { get; set; }
        public string MCT_Date { get; set; }
        public string MCT_StDate { get; set; }
        public string MCT_School { get; set; }
        public string MCT_Year { get; set; }
        /// <summary>
        /// Saved from the CTPass form field; the pass list's fail filter selects "2".
        /// </summary>
        public string MCT_Pass { get; set; }
        public string MCT_Number { get; set; }
        public string MCT_AmtDate { get; set; }
        public string MCT_Memo { get; set; }
        public double MCT_Hap { get; set; }
        public double MCT_Amt { get; set; }
    }
}
