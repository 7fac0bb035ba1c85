using Welbetor.IA.iPCS.CENTUMVP.HIS.Wrapper.PGen;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service.Impl
{
    /// <summary>
    /// Access to the batch data source that is not tied to one recipe group.
    /// </summary>
    public static class BatchDataHelper
    {
        /// <summary>
        /// Returns the numbers of all recipe groups that the batch data source defines.
        /// </summary>
        public static byte[] GetAllRecipeGroupNumber()
        {
            return PGenData.GetRecipeGroupNumbers();
        }
    }
}
