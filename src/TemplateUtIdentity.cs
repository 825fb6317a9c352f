/*
 * Reads the required "productid" attribute and logs an error when it is missing or empty. A
 * non-empty id is kept both as written and in a normalized form.
 */
using System.Linq;
using System.Text;
using Alvonor.Core;

public class TemplateUtIdentity : TemplateBase {

    public TemplateUtIdentity() {

    }

    public override void OnSetup(UTXmlParser.Tag tag) {
        XLog.Out("IT IS START OF TemplateUtIdentity __________");
        var productIdAttribute = Tag.FindAttribute("productid");
        if (productIdAttribute != null) {
            ProductId = productIdAttribute.Value;
            if (string.IsNullOrEmpty(ProductId))
                XLog.OutError("TemplateUtIdentity - please specify correct parameter: productid");
            else
                ProductIdNormalized = NormalizeString(ProductId);
        } else {
            XLog.OutError("TemplateUtIdentity - parameter reqired: productid");
        }
    }

    public string ProductId { get; private set; }
    public string ProductIdNormalized { get; private set; }

    /// <summary>
    /// Keeps only letters and digits, so "com.my-game_2" becomes "commygame2"; Unicode letters and
    /// digits are kept too.
    /// </summary>
    private string NormalizeString(string source) {
        if (!string.IsNullOrEmpty(source)) {
            StringBuilder sb = new StringBuilder();
            foreach (char c in source)
                if (char.IsLetterOrDigit(c))
                    sb.Append(c);
            return sb.ToString();
        }
        return string.Empty;
    }
}
