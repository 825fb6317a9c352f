/// <summary>
/// A template with no behaviour beyond TemplateBase.
/// </summary>
public class TemplateUtGroup : TemplateBase {
    public TemplateUtGroup() {

    }
}
