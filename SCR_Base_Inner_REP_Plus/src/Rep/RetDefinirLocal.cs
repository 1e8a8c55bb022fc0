/*
 * Converts a return code from setting the location into an IntfFeedback through the shared table.
 * Code 0 gives status 0 and an empty message, 7 gives status 1, and every other code, such as 1,
 * gives null.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetDefinirLocal
    {
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 7,  "7 - Erro caracteres inválidos no local." }
        };

        public static IntfFeedback BuildFeedBack(int ret, Dictionary<int, string> fbDictionary)
        {
            string message;
            if (fbDictionary.TryGetValue(ret, out message))
            {
                return (new IntfFeedback
                {
                    Status = (ret == 0) ? 0 : 1,
                    Message = message

                });
            }

            return null;
        }

        /// <summary>
        /// The table is a public static field, so entries added to it elsewhere change the result
        /// here.
        /// </summary>
        public static IntfFeedback GetFeedback(int ret)
        {
            return BuildFeedBack(ret, feedbackDictionary);

        }
    }
}
