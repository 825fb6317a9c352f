// The four templates and two delegates of namespace UTXmlParser are used by name from files that
// do not import it.
global using UTXmlParser;
// UTGameObject is the name the commands use for XGameObject.
global using UTGameObject = Alvonor.Core.XGameObject;
