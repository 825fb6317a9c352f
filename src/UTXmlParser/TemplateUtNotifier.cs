/*
 * Lets listeners subscribe to OnNotify and fires it on request, passing either a caller's
 * parameter or a shared default whose name and value are empty strings.
 */
namespace UTXmlParser
{

    public delegate void OnNotifyEvent(IParameter parameter);

    public class TemplateUtNotifier : TemplateBase
    {
        public event OnNotifyEvent OnNotify;

        public void Notify()
        {
            if (OnNotify != null)
            {
                // Every call without an argument passes the same default instance.
                OnNotify(DEFAULT_PARAMETER);
            }
        }

        readonly ParameterBase DEFAULT_PARAMETER = new ParameterBase() { Name = string.Empty, Value = string.Empty };
        public void Notify(IParameter parameter)
        {
            Alvonor.Core.XLog.Out("IT IS START OF TemplateUtNotifier __________");
            if (OnNotify != null)
            {
                OnNotify(parameter);
            }
        }

    }
}
