/*
 * Abstract operation driven by start and update calls, polled for completion, returning a text.
 */
namespace GameLogic {
	public abstract class AbmOperation {
		public abstract void OnStart();
		public abstract void OnUpdate();
		public abstract bool Finished();
		public abstract string GetText();
	}
}
