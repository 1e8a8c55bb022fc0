/*
 * Converts the return code of requesting templates from the biometric list into an IntfFeedback.
 * The shared table lists 0, 1 and 4. BuildFeedBack gives status 0 for 0, status 1 for 1 and 4, and
 * null for anything else, such as 2 or 3.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetSolicitarTemplatesListaBio
    {
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 1,  "1 - Ocorreu um erro no envio dos dados." },
            { 4,  "4 - Aguardando resposta do REP." }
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

        public static IntfFeedback GetFeedback(int ret)
        {
            return BuildFeedBack(ret, feedbackDictionary);
        }
    }
}
