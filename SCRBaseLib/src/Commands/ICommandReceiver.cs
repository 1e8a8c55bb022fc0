namespace SCRBaseLib.Lorvatec.Commands {

	/// <summary>
	/// Interface destinada ás classes que irão processar os comandos que estão na fila do REP
	/// </summary>
	public interface ICommandReceiver {
		/// <summary>
		/// Implementations cast the command to their own type and fill each line's return list.
		/// </summary>
		void ExecuteCommand(AbstractCommand command);
	}
}
