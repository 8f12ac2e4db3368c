/*
 * Holds the six numeric columns of one system performance row as plain read-write properties, all
 * starting at zero. Two properties are backed by fields with other names: dRequiredEfficiency uses
 * m_dBasicEfficiency, and dActualEfficiency uses m_dEfficientcyLoss. Code that touches these
 * fields directly must use those names.
 */
namespace SimResultsMerge
{
	public class ResultsSystemPerformanceItem
	{
		protected double m_dPotentialEfficiency;
		public double dPotentialEfficiency
		{
            get { return m_dPotentialEfficiency; }
            set { m_dPotentialEfficiency = value; }
        }

		protected double m_dBasicEfficiency;
		public double dRequiredEfficiency
		{
            get { return m_dBasicEfficiency; }
            set { m_dBasicEfficiency = value; }
        }

		protected double m_dEfficientcyLoss;
		public double dActualEfficiency
		{
            get { return m_dEfficientcyLoss; }
            set { m_dEfficientcyLoss = value; }
        }

		protected double m_productionVolume;
        public double dProductionVolume
		{
            get { return m_productionVolume; }
            set { m_productionVolume = value; }
        }

		protected double m_dVolumeLoss;
		public double dVolumeLoss
		{
            get { return m_dVolumeLoss; }
            set { m_dVolumeLoss = value; }
        }

		protected double m_dProductionEfficiency;
		public double dProductionEfficiency
		{
            get { return m_dProductionEfficiency; }
            set { m_dProductionEfficiency = value; }
        }	
	}
}
