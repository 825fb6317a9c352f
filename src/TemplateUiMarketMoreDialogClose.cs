/// <summary>
/// A close button: each press closes the dialog passed to SetDialog, which must be called before
/// any press.
/// </summary>
public class TemplateUiMarketMoreDialogClose : TemplateUiButton
{
    private TemplateUiMarketMoreDialog mDialog;

    public void SetDialog(TemplateUiMarketMoreDialog templateMarketStoreMoreDialog)
    {
        mDialog = templateMarketStoreMoreDialog;
    }

    protected override void ActionOnPress()
    {
        mDialog.Close();
    }
}
