using SCRBaseLib.Lorvatec.Commands;

namespace SCRBaseLib.Lorvatec.Rep {

	/// <summary>
	/// Interface será identificada pelas classes e abstrações
	/// que forem suportar comandos no formato 'fila'
	/// </summary>
	public interface IRep : ICommandProcessor {
		/// <summary>
		/// Pode ser o Serial do TCRFlex ou do ponto eletro-eletrônico registrador (REP-P)
		/// </summary>
		string NumSerie { get; set; }

		string CpfResponsavel { get; set; }

		string EnderecoIP { get; set; }

		string PortaComunicacao { get; set; }

		/// <summary>
		/// Returns how the queued command run ended.
		/// </summary>
		CommandStatus StartProcessingCmds();

		void StopProcessingCmds();

	}
}
