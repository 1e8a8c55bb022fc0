/*
 * Maps the return code of reading a collected record into an IntfFeedback. Unlike most sibling
 * tables, this one has no key 0. Success is signalled by 1 (record read) or 2 (record read and it
 * is the last one), so callers cannot treat any nonzero code as a failure.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetLerResultadoColeta
    {
        /// <summary>
        /// Code 1's message ends with a trailing space, which is returned unchanged.
        /// </summary>
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 1,  "1 - Registro lido com sucesso. "},
            { 2,  "2 - O registro lido é o ultimo registro da memória do REP."},
            { 3,  "3 - O NSR solicitado não existe na memória do REP."},
            { 4,  "4 - O comando interno do SDK para receber o resultado da leitura retornou erro."}
        };

        /// <summary>
        /// The success codes 1 and 2 give status 0 and the other known codes status 1; ret 0
        /// returns null.
        /// </summary>
        public static IntfFeedback BuildFeedBack(int ret, Dictionary<int, string> fbDictionary)
        {
            string message;
            if (fbDictionary.TryGetValue(ret, out message))
            {
                return (new IntfFeedback
                {
                    Status = (ret == 1 || ret == 2) ? 0 : 1,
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
