// Stand-in for the SimpleJSON library (not rebuilt here): JSONNode, only named as a field type.
namespace SimpleJSON
{
    public class JSONNode { }
}
