/*
 * Maps the return code of requesting the printer paper status into an IntfFeedback. Code 0 gives
 * status 0, 1 and 4 give status 1, and other codes give null. Its messages carry no numeric
 * prefix, unlike the sibling tables.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetSolicitarStatusPapel
    {
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 1,  "Erro ao solicitar o status do papel na impressora" },
            { 4,  "Aguardando resposta do REP"}
       };

        /// <summary>
        /// This method is spelled BuildFeedback here, not BuildFeedBack as in the sibling classes,
        /// and GetFeedback calls this spelling.
        /// </summary>
        public static IntfFeedback BuildFeedback(int ret, Dictionary<int, string> fbDictionary)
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
            return BuildFeedback(ret, feedbackDictionary);
        }
    }
}
