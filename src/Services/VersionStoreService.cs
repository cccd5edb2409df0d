/*
 * Holds the local version number that VersionCheck compares with the server's.
 */
namespace AwesomeTVFree2.Services;

public static class VersionStoreService
{
    public static int Version = 8;
}
