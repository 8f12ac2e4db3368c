/*
 * One point of a distribution table: a probability paired with a time, both defaulting to zero.
 */
using Syvenor.DocumentModel.Interfaces;


namespace Syvenor.DocumentModel
{
    public class DistributionTableRow : IDistributionTableRow
    {
        public double Probability { get; set; }
        public double Time { get; set; }
        public DistributionTableRow()
        {

        }
    }
}
