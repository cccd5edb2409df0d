/*
 * Separate exception types distinguish a failed guide download from a guide that fails to parse.
 */
namespace AwesomeTVFree2.ViewModels;

public class GuideDownloadException : Exception
{
    public GuideDownloadException() {}
    public GuideDownloadException(string message) : base(message) {}
}

public class GuideParsingException : Exception
{
    public GuideParsingException() {}
    public GuideParsingException(string message) : base(message) {}

} 
