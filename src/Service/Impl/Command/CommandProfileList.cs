namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service.Impl.Command
{
    /// <summary>
    /// A command that a tool button of the overview runs, known by its id.
    /// </summary>
    public class CommandProfile
    {
        public CommandProfile(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }

    /// <summary>
    /// The commands of the overview window.
    /// </summary>
    public static class CommandProfileList
    {
        /// <summary>
        /// Prints the overview.
        /// </summary>
        public static readonly CommandProfile HARD_COPY = new CommandProfile("HARD_COPY");
    }
}
