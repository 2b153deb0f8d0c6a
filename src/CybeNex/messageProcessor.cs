/*
 * Splits a colon-separated message of the form target:type:param:... into its parts. The first
 * part is the target, and a "g." prefix on it also yields a group name with the prefix removed.
 * The second part is the type, and every further part, empty ones included, becomes a parameter in
 * order. For example, "g.players:move:10:20" gives To "g.players", Group "players", Type "move"
 * and the parameters "10" and "20".
 */
using System;
using System.Collections;

namespace CybeNex
{
    public class messageProcessor
    {
        private string to, type, group;
        private bool processed;
        private ArrayList prms;

        /// <summary>
        /// Returns null when i is past the last parameter.
        /// </summary>
        public string getParm(int i)
        {
            if (i + 1 > prms.Count)
                return null;
            return prms[i].ToString();
        }
        public int Count
        {
            get
            {
                return prms.Count;
            }
        }
        public string To
        {
            get
            {
                return to;
            }
        }
        public string Type
        {
            get
            {
                return type;
            }
        }
        public bool ok
        {
            get
            {
                return processed;
            }
        }
        public string Group
        {
            get
            {
                return group;
            }
        }
        /// <summary>
        /// Can be called again on the same instance. Group and parameters are reset first, but on
        /// failure To and Type keep their previous values; ok reports the result of the latest
        /// call.
        /// </summary>
        public bool processMessage(string initStr)
        {
            group = "";
            prms.Clear();
            if (initStr == null || initStr == "")
            {
                processed = false;
                return processed;
            }
            string[] chunks = null;
            string str = initStr;
            chunks = str.Split(':');
            if (chunks == null)
            {
                processed = false;
                return processed;
            }
            // At least one colon is required: "hello" fails, while "a:b" succeeds with no
            // parameters.
            if (chunks.Length < 2)
            {
                processed = false;
                return processed;
            }

            for (int i = 0; i < chunks.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        to = chunks[0];
                        if (to.StartsWith("g."))
                        {
                            group = to.Remove(0, 2);
                        }
                        break;
                    case 1: type = chunks[1];
                        break;
                    default: prms.Add(chunks[i]);
                        break;
                }
            }
            processed = true;
            return processed;
        }
        public messageProcessor(string initStr)
        {
            // The list is created first because processMessage clears it.
            prms = new ArrayList();
            processed = processMessage(initStr);
        }
        public messageProcessor()
        {
            prms = new ArrayList();
            processed = false;
        }

    }
}
