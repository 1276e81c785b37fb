/*
 * Bound from the posted Sawon_ID and Sawon_Pass fields of /Account/Login.
 */
namespace Jump.MVC6.Models
{
    // 로그인 폼
    public class LoginViewModel
    {
        public string Sawon_ID { get; set; }
        public string Sawon_Pass { get; set; }
    }
}
