namespace DALVEREX.CustomControls
{
    /// <summary>
    /// The chat's local page; its JavaScript CloseWebPopUp(type) closes the chat popup through the "ClosePopUp" message.
    /// </summary>
    public class CustomChatWebView : HybridWebView
    {
        public CustomChatWebView() : base("ClosePopUp")
        {
        }
    }
}
