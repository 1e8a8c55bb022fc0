/*
 * Converts the return code of sending a list into an IntfFeedback. GetFeedback passes the public
 * static table to BuildFeedBack, so entries added to it at runtime change the result for every
 * caller. As written, 0 gives status 0, 1 and 4 give status 1, and other codes give null.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetEnviarListaExclusaoEmpregados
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
