/*
 * A generic row of three ints and fifteen strings that several list queries reuse. For example,
 * CustRegList puts the member name in Str4, the start date in Str2 and the owed amount in Int1,
 * and RollList puts the class days in Str2 to Str11.
 */
namespace Jump.Model
{
    // 목록의 한 행: 목록마다 각 칸의 뜻은 JumpDAL의 해당 메서드에 적는다.
    public class TempModel
    {
        public int Int1 { get; set; }
        public int Int2 { get; set; }
        public int Int3 { get; set; }
        public string Str1 { get; set; }
        public string Str2 { get; set; }
        public string Str3 { get; set; }
        public string Str4 { get; set; }
        public string Str5 { get; set; }
        public string Str6 { get; set; }
        public string Str7 { get; set; }
        public string Str8 { get; set; }
        public string Str9 { get; set; }
        public string Str10 { get; set; }
        public string Str11 { get; set; }
        public string Str12 { get; set; }
        public string Str13 { get; set; }
        public string Str14 { get; set; }
        public string Str15 { get; set; }
    }
}
