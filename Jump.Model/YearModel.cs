/*
 * Filled per member, not per registration: a member registered in two months of the span gets one
 * row with two marks. With a start of 2025-11, 2026-03 lands in Cust_5, and 2026-11, the
 * thirteenth month, gets no column.
 */
namespace Jump.Model
{
    // 년간등록리스트의 한 행: Cust_1..Cust_12는 시작월부터 12개월, 그 달에 등록이 있으면 "O"
    public class YearModel
    {
        public string Cust_RegName { get; set; }
        public string Cust_Name { get; set; }
        public string Cust_School { get; set; }
        public string Cust_Year { get; set; }
        /// <summary>
        /// Text such as "여자", not the "0"/"1" code of MCustomer.MCust_Sex.
        /// </summary>
        public string Cust_Sex { get; set; }
        public string Cust_HTel { get; set; }
        public string Cust_PTel { get; set; }
        public double Cust_Misu { get; set; }
        public string Cust_Addr { get; set; }
        public string Cust_1 { get; set; }
        public string Cust_2 { get; set; }
        public string Cust_3 { get; set; }
        public string Cust_4 { get; set; }
        public string Cust_5 { get; set; }
        public string Cust_6 { get; set; }
        public string Cust_7 { get; set; }
        public string Cust_8 { get; set; }
        public string Cust_9 { get; set; }
        public string Cust_10 { get; set; }
        public string Cust_11 { get; set; }
        public string Cust_12 { get; set; }
    }
}
