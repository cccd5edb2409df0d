/*
 * A named group of playlist channels that the user picks from.
 */
namespace AwesomeTVFree2.Models
{
    public class Group
    {
        public string Name { get; set; }
    }
}
