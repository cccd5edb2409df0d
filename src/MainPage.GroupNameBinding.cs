/*
 * Static helpers read, write and expose the source of a Group's Name for binding, treating a null
 * group as having no value.
 */
using AwesomeTVFree2.Models;

namespace AwesomeTVFree2;

public partial class MainPage : ContentPage, IPageKeyDown
{
        private sealed partial class GroupNameBinding
        {
            private static (string, bool) GetName(Group? group)
            {
                if (group != null)
                {
                    return (group.Name, true);
                }
                // A null group yields (null, false), so the false flag tells callers that no name
                // was read.
                return default((string, bool));

            }
            private static void SetName(Group? group, string? value)
            {
                // Setting on a null group does nothing.
                if (group != null)
                {
                    group.Name = value;
                    return;
                }

            }

            private static object? GetSource(Group? group)
            {
                return group;
            }
        }
}
