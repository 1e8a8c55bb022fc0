/*
 * Defines the IntfFeedback result type and maps return codes from setting communication parameters
 * onto it. GetFeedback looks the code up in the shared table through BuildFeedBack. Code 0 gives
 * status 0, codes 1 to 7 give status 1 with a numbered message, and any other code gives null.
 */
using System.Collections.Generic;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    /// <summary>
    /// Each mapper in this namespace returns this type. Status is 0 for the codes that mapper
    /// counts as success and nonzero (1, or 9 in some mappers) otherwise.
    /// </summary>
    public class IntfFeedback
    {
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class RetDefinirParametrosComunicacao
    {
        public static Dictionary<int, string> feedbackDictionary = new Dictionary<int, string>
        {
            { 0,  ""},
            { 1,  "1 - Erro na configuração do IP." },
            { 2,  "2 - Erro na configuração da Chave de Comunicação." },
            { 3,  "3 - Erro na configuração da Porta de Comunicação." },
            { 4,  "4 - Erro na configuração da Máscara de Rede." },
            { 5,  "5 - Erro na configuração do Gateway." },
            { 6,  "6 - Erro na configuração do CPF do responsável." },
            { 7,  "7 - Erro na configuração dos parametros de comunicação." }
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
