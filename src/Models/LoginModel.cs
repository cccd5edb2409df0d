/*
 * An email, a password and a device hardware id held together.
 */
namespace AwesomeTVFree2.Models
{
    public class LoginModel
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string DeviceHardwareId { get; set; }
    }
}
