namespace DALVEREX.utils
{
    /// <summary>
    /// Opens the app's page in the store, implemented by the platform project.
    /// </summary>
    public interface IStoreOpen
    {
        void OpenStore();
    }
}
