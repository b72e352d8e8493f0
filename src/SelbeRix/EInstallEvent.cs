/*
 * Install events numbered 0 to 8 consecutively, with None as the zero default, followed by eight
 * OBB and storage events.
 */
namespace SelbeRix
{
    public enum EInstallEvent
    {
        None = 0,
        NoneSDCard = 1,
        StartDownloadOBB = 2,
        DownloadOBBConfigFailed = 3,
        OBBDownloadFailed = 4,
        OBBDownloadCancelled = 5,
        DownloadOBBRetryOutTimes = 6,
        InstallOBBFailed = 7,
        NoneEnoughSpace = 8,
    }
}
