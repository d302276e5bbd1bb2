// A plain stand-in for the Android toast plug-in: the toast's message is logged.
namespace ToastPlugin
{
    public static class ToastHelper
    {
        public static void ShowToast(string message, bool isLong)
        {
            UnityEngine.Debug.Log("toast " + message);
        }
    }
}
