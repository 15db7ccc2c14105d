/*
 * Gets OneDrive {used, total} and {name, email}; both are null on failure.
 */
namespace CloudMaster.OneDrive
{
    public interface IInitCallBackService
    {
        void OneDriveInitServiceResult(long[] SpaceAllocations, string[] userCred);
    }
}
