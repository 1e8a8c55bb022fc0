/*
 * Reply line for one CTB line. It echoes the input line's fields, adds RetStatus and RetDescrErro,
 * and GetValue flattens them all into one pipe-separated record.
 */
namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandCTBReturnLine : ICommandReturnLine
    {
        public string RetNroFabricacao { get; set; }
        public string RetSequencia { get; set; }
        public string RetOperacao { get; set; }
        public string RetNroPIS { get; set; }
        public string RetCodFuncionario { get; set; }
        public string RetTipoBiometria { get; set; }
        public string RetNroBiometria { get; set; }
        public string Cpf { get; set; }
        public string RetTemplate_1 { get; set; }
        public string RetTemplate_2 { get; set; }
        public string RetTemplate_3 { get; set; }
        public string RetStatus { get; set; }
		public string RetDescrErro { get; set; }

        /// <summary>
        /// Parameters follow the CTB input order from retNroFabricacao through retTemplate_3, with
        /// retCpf between retNroBiometria and retTemplate_1, and end with status and error. Cpf is
        /// the only property without the Ret prefix.
        /// </summary>
        public CommandCTBReturnLine(string retNroFabricacao,
            string retSequencia, string retOperacao, string retNroPIS,
            string retCodFuncionario, string retTipoBiometria,string retNroBiometria,
            string retCpf,
			string retTemplate_1, string retTemplate_2, string retTemplate_3, string retStatus, string retDescrErro)
        {

            RetNroFabricacao = retNroFabricacao;
            RetSequencia = retSequencia;
            RetOperacao = retOperacao;
            RetNroPIS = retNroPIS;
            RetCodFuncionario = retCodFuncionario;
            RetTipoBiometria = retTipoBiometria;
            RetNroBiometria = retNroBiometria;
            Cpf = retCpf;
            RetTemplate_1 = retTemplate_1;
            RetTemplate_2 = retTemplate_2;
            RetTemplate_3 = retTemplate_3;
            RetStatus = retStatus;
		    RetDescrErro = retDescrErro;
        }

        /// <summary>
        /// Emits thirteen fields and twelve pipes in constructor order. A null property
        /// concatenates as empty, so with only RetNroFabricacao set to "7" the result is "7"
        /// followed by twelve pipes.
        /// </summary>
        public string GetValue()
        {
            return
                RetNroFabricacao + "|" +
                RetSequencia + "|" +
                RetOperacao + "|" +
                RetNroPIS + "|" +
                RetCodFuncionario + "|" +
                RetTipoBiometria + "|" +
                RetNroBiometria + "|" +
                Cpf + "|" +
                RetTemplate_1 + "|" +
                RetTemplate_2 + "|" +
                RetTemplate_3 + "|" +
                RetStatus + "|" +
                RetDescrErro ;
        }
    }
}
