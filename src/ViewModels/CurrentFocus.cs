/*
 * Names the four areas that can hold focus: country, groups, streams and settings.
 */
namespace AwesomeTVFree2.ViewModels;

public enum CurrentFocus
{
    Country,
    Groups,
    Streams,
    Settings
}
