/*
 * Defines one employee login account row; at startup, when the table is empty, a first account is
 * seeded with Sawon_Level "0".
 */
using System.ComponentModel.DataAnnotations;

namespace Jump.Model
{
    // 사원(로그인 계정): Sawon_Level "0"은 모든 계정을 보고 고친다.
    public class Code_Sawon
    {
        /// <summary>
        /// By EF Core convention this int key is generated by the database, so new accounts are
        /// added without setting Sawon_No.
        /// </summary>
        [Key]
        public int Sawon_No { get; set; }
        public string Sawon_ID { get; set; }
        public string Sawon_Name { get; set; }
        public string Sawon_Tel { get; set; }
        public string Sawon_Pass { get; set; }
        public string Sawon_Level { get; set; }
    }
}
