// Stand-in of the Unity engine (not the engine): TextAsset (a text file under Resources or in a bundle).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        /// <summary>The file as UTF-8, without a byte order mark.</summary>
        public string text
        {
            get
            {
                int bom = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, bom, _bytes.Length - bom);
            }
        }
    }
}
