/*
 * Maps a return code from setting passwords to an IntfFeedback. Code 0 gives status 0 and listed
 * codes 2, 3, 4 and 6 give status 1. Codes absent from the table, including 1 and 5, make
 * BuildFeedBack return null.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetDefinirSenhas
    {
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 2,  "2 - Erro no cadastro da senha de comunicação." },
            { 3,  "3 - Erro no cadastro da senha de pendrive." },
            { 4,  "4 - Erro no cadastro da senha do menu biométrico." },
            { 6,  "6 - Erro de conversão." }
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

            // Callers of GetFeedback must handle this null, for example for ret 5.
            return null;
        }

        public static IntfFeedback GetFeedback(int ret)
        {
            return BuildFeedBack(ret, feedbackDictionary);
        }
    }
}
