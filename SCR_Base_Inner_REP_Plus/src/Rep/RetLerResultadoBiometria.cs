/*
 * Converts a biometric-result code into an IntfFeedback. GetFeedback passes this class's table to
 * BuildFeedBack, which looks the code up and returns null for codes with no entry.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class RetLerResultadoBiometria
    {
        /// <summary>
        /// The success code here is 1, not 0. Code 0 means a communication error.
        /// </summary>
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 1,  ""},
            { 5,  "5 - Biometria(s) ou Usuário(s), não encontrado(s)."},
            { 0,  "0 - Erro de comunicação."},
            { 2,  "2 - Falha na execução do comando. "},
            { 4,  "4 - Usuário biométrico já cadastrado."},
            { 6,  "6 - Base de biometria cheia. "},
            { 7,  "7 - Timeout de execução do comando."},
            { 9,  "9 - Parâmetros inválidos."},
            { 22,  "22 - Formato do template inválido."}
        };

        /// <summary>
        /// Only ret 1 gives status 0; for example, ret 0 gives status 1 with "0 - Erro de
        /// comunicação."
        /// </summary>
        public static IntfFeedback BuildFeedBack(int ret, Dictionary<int, string> fbDictionary)
        {
            string message;
            if (fbDictionary.TryGetValue(ret, out message))
            {
                // The success test compares with 1 rather than 0, matching the table, where key 1
                // holds the empty message. Ret 6, for example, gives status 1 with the
                // full-database text.
                return (new IntfFeedback
                {
                    Status = (ret == 1) ? 0 : 1,
                    Message = message
                });
            }

            // Codes such as 3, 8 and 10 to 21 have no entry and return null, not an error status.
            return null;
        }

        public static IntfFeedback GetFeedback(int ret)
        {
            // Callers must not reuse the 0-is-success rule of the other tables here, since ret 0
            // is a communication error.
            return BuildFeedBack(ret, feedbackDictionary);
        }
    }
}
