/*
 * Maps the return code of requesting REP information to an IntfFeedback through the shared table.
 * Code 0 gives status 0, and codes 1 (execution error) and 4 (waiting for the REP) give status 1.
 * Any other code gives null, which callers of GetFeedback must handle.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetSolicitarInformacoesRep
    {
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 1,  "1 - Ocorreu um erro durante a execução do processo." },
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
