/*
 * Script command that takes no arguments and blocks advertisements through TemplateUnityADS. The
 * template is looked up from TemplateRoot on first use and cached in mUnityADS.
 */
using System.Linq;
using static Expression;
using Alvonor.Core;

public class ExpressionCommandBlockAdvertizer : ExpressionCommand {

	private TemplateUnityADS mUnityADS;

    public ExpressionCommandBlockAdvertizer() {
    }
		
    protected override void OnExecute( System.Collections.Generic.IEnumerable<IParameter> input, IParameter result ) {
        int inputCount = input.Count();
        if ( inputCount == 0 ) {
            BlockAdvertizer();
        }
        else {
            XLog.OutError( "ExpressionCommandAdvertizerShowBanner - '{0}' has incorrect parameters", name );
        }
    }

	public void BlockAdvertizer() {
		// A failed lookup leaves the field null, so the search runs again on every later call
		// until a template is found.
		if(mUnityADS == null) {
			mUnityADS = TemplateRoot.Instance.FindTemplate<TemplateUnityADS>();
		}
		if(mUnityADS != null) {
			mUnityADS.BlockAdvertisement();
		}
		else {
			XLog.OutError( "Can't initialize advertisement" );
		}
	}


}
