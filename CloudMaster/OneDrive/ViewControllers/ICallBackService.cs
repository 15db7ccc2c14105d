/*
 * OneDrive action results: progress, a success flag, or the produced data.
 */
namespace CloudMaster.OneDrive.ViewControllers
{
    public interface ICallBackService
    {
        void OnProgressChanged(long[] progress);
        void IsActionCompletedSuccessfully(bool result);
        void OnServiceActionCompletion(object data);
    }
}
