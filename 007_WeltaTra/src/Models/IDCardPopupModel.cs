namespace WeltaTra.Models
{
    /// <summary>
    /// Data handed to the add/edit ID card popup through ActionSingleton.UpdateAddIDCardPopupVisibilityAction.
    /// No caller reads a member yet.
    /// </summary>
    public class IDCardPopupModel
    {
    }
}
