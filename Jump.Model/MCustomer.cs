/*
 * One member. Sex and enrolment status are "0"/"1" codes, and the year is the school grade as a
 * string such as "3".
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Jump.Model
{
    // 회원: MCust_ID는 코드에서 (최대값 + 1)로 정한다.
    public class MCustomer
    {
        /// <summary>
        /// Generation is off, so EF Core inserts whatever MCust_ID holds; a new member left at 0 is
        /// stored with key 0.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public int MCust_ID { get; set; }
        public string MCust_Name { get; set; }
        public string MCust_Bir { get; set; }
        public string MCust_School { get; set; }
        public string MCust_Year { get; set; }
        public string MCust_Sex { get; set; }      // "0" 남, "1" 여
        public string MCust_Gubun { get; set; }    // "0" 수강, "1" 비수강
        public string MCust_HTel { get; set; }
        public string MCust_PTel { get; set; }
        public string MCust_TelMemo1 { get; set; }
        public string MCust_TelMemo2 { get; set; }
        public string MCust_Zip { get; set; }
        public string MCust_Addr1 { get; set; }
        public string MCust_Addr2 { get; set; }
        public string MCust_Memo1 { get; set; }
        public string MCust_Memo2 { get; set; }
        public string MCust_Email { get; set; }
        /// <summary>
        /// Amount still owed. Member lists filter on it with CustMisu and sort by it largest first,
        /// e.g. 30000 before 10000.
        /// </summary>
        public double MCust_Misu { get; set; }
    }
}
