/*
 * On Start, copies every PNG from path into path2 under a new name. For each file whose name has
 * at least eight characters, the first four characters are passed to StaticVariables.Sha1Sum. The
 * first six characters of that result replace them, and the rest of the name is kept. Copy
 * failures are logged per file, and the loop moves on.
 */
using System;
using Boo.Lang.Runtime;
using System.IO;
using UnityEngine;

[Serializable]
public class ShirtsFileNameConverter : MonoBehaviour
{
    /// <summary>
    /// Both folders are set in the constructor; NonSerialized keeps Unity serialization from
    /// replacing them.
    /// </summary>
    [NonSerialized]
    public string path;
    [NonSerialized]
    public string path2;
    public ShirtsFileNameConverter()
    {
        path = "/Brirenex/B3D_BRIRENEX/uploads/";
        path2 = "/Brirenex/B3D_BRIRENEX/uploads_cha1/";
    }

    public virtual void Start()
    {
        var directoryInfo = new DirectoryInfo(path);
        var fileInfo = directoryInfo.GetFiles("*.png");
        string text;
        string text2;
        string text3;
        int num;
        var num2 = 0;
        var array = fileInfo;
        var length = array.Length;
        while (num2 < length)
        {
            // Names shorter than eight characters, such as a.png, are skipped; the length includes
            // the extension.
            if (array[num2].Name.Length >= 8)
            {
                text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, (object) array[num2].Name[0]), string.Empty), (object) array[num2].Name[1]), string.Empty), (object) array[num2].Name[2]), string.Empty), (object) array[num2].Name[3]);
                text2 = string.Empty;
                text3 = string.Empty;
                text = StaticVariables.Sha1Sum(text);
                // For a name like abcdXYZ.png, only abcd is hashed, and six characters of the
                // result form the new prefix.
                text3 = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, (object) text[0]), string.Empty), (object) text[1]), string.Empty), (object) text[2]), string.Empty), (object) text[3]), string.Empty), (object) text[4]), string.Empty), (object) text[5]);
                // Characters from index 4 to the end, here XYZ.png, are kept as the suffix, so the
                // extension survives.
                for (num = 4; num < array[num2].Name.Length; num++)
                {
                    text2 = RuntimeServices.op_Addition(text2, (object) array[num2].Name[num]);
                }
                try
                {
                    // The target is path2 + prefix + suffix. This CopyTo overload does not
                    // overwrite and throws if the file already exists; the catch turns that into a
                    // log line of the form name | message.
                    array[num2].CopyTo(RuntimeServices.op_Addition(RuntimeServices.op_Addition(path2, text3), text2));
                }catch(Exception e)
                {
                    Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(array[num2].Name, " | "), e.Message));
                }
            }
            num2++;
        }
    }

    public virtual void Main()
    {
    }
}
