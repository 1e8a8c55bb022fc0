/*
 * Maps the return code of sending biometric employee data to an IntfFeedback. BuildFeedBack looks
 * the code up in the shared table. Code 0 gives status 0, codes 1 to 5 give status 1, and any
 * other code gives null.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetEnviarListaBioEmpregados
    {
        /// <summary>
        /// Timeout (2), REP at rest (3) and waiting (4) share status 1 with real errors, so retry
        /// logic can tell them apart only by the code or message.
        /// </summary>
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 1,  "1 - Ocorreu um erro no envio dos dados." },
            { 2,  "2 - Timeout no envio dos dados." },
            { 3,  "3 - REP em repouso durante o envio dos dados." },
            { 4,  "4 - Aguardando resposta do REP." },
            { 5,  "5 - Template incompatível com a placa biométrica do Inner Rep Plus." }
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
