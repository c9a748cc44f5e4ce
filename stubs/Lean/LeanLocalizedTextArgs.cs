// Stand-in for Lean Localization: LeanLocalizedTextArgs fills {index} placeholders in the Text on its object.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lean.Localization
{
    public class LeanLocalizedTextArgs : MonoBehaviour
    {
        string template;
        readonly List<string> args = new List<string>();

        // The Text's first content is kept as the template; each call rewrites the Text from it with every
        // argument set so far ({0}, {1}, ...). Placeholders without an argument stay as written.
        public void SetArg(string arg, int index)
        {
            Text text = GetComponent<Text>();
            if (text == null || index < 0) return;
            if (template == null) template = text.text;
            while (args.Count <= index) args.Add(null);
            args[index] = arg;
            string s = template;
            for (int i = 0; i < args.Count; i++)
                if (args[i] != null) s = s.Replace("{" + i + "}", args[i]);
            text.text = s;
        }
    }
}
