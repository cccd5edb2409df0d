/*
 * A success flag paired with a message.
 */
namespace AwesomeTVFree2.Models
{
    public class LoginReturnModel
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
