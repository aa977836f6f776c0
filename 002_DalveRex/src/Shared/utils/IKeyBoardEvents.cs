namespace DALVEREX.utils
{
    /// <summary>
    /// Keyboard control, implemented by the platform project.
    /// </summary>
    public interface IKeyBoardEvents
    {
        void HideKeyboard();
    }
}
