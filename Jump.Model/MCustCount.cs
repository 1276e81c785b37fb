/*
 * Pairs an int Mcc_Cust with a string Mcc_Code under the key Mcc_No.
 */
using System.ComponentModel.DataAnnotations;

namespace Jump.Model
{
    public class MCustCount
    {
        [Key]
        public int Mcc_No { get; set; }
        public int Mcc_Cust { get; set; }
        public string Mcc_Code { get; set; }
    }
}
