/*
 * Maps the return code of polling a record search into an IntfFeedback. Code 1, search still in
 * progress, shares status 1 with the not-found codes 4 and 5. A caller that polls must therefore
 * check the code itself to know whether to keep waiting.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetLerStatusColeta
    {
        /// <summary>
        /// Codes 4 and 5 carry the same text apart from their number.
        /// </summary>
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 1,  "1 - A busca do registro está em andamento."},
            { 2,  "2 - O registro foi localizado."},
            { 3,  "3 - O registro foi localizado e é o último registro contido na MRP."},
            { 4,  "4 - O registro não foi localizado. "},
            { 5,  "5 - O registro não foi localizado. "}
        };

        /// <summary>
        /// The "found" codes 2 and 3 give status 0 and the other known codes status 1. Code 0
        /// returns null.
        /// </summary>
        public static IntfFeedback BuildFeedBack(int ret, Dictionary<int, string> fbDictionary)
        {
            string message;
            if (fbDictionary.TryGetValue(ret, out message))
            {
                return (new IntfFeedback
                {
                    Status = (ret == 2 || ret == 3) ? 0 : 1,
                    Message = message
                });
            }

            return null;
        }

        public static IntfFeedback GetFeedback(int ret)
        {
            return BuildFeedBack(ret, feedbackDictionary);
        }
    }
}
