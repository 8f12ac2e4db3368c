using System;
using System.IO;
using CYLATRO.Animation;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Writes animation sections to the binary form stored in the results database, and reads
	/// them back into the cycle container, replacing a section with the same bounds.
	/// </summary>
	public class AnimationBinaryArchive
	{
		protected AnimationCycleContainer m_container;

		public AnimationBinaryArchive(AnimationCycleContainer container)
		{
			m_container = container;
		}

		public void WriteEventSection(Stream stream, EventSection section)
		{
			// The writer is flushed, not closed: the caller still reads the stream.
			BinaryWriter writer = new BinaryWriter(stream);
			section.Serialize(writer, true);
			writer.Flush();
		}

		public void WriteFlowSection(Stream stream, FlowSection section)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			section.Serialize(writer, true);
			writer.Flush();
		}

		/// <summary>
		/// Reads a section (only its header when bHeaderOnly is set) and puts it in its cycle.
		/// </summary>
		public EventSection ReadEventSection(Stream stream, bool bHeaderOnly)
		{
			EventSection section = new EventSection();
			BinaryReader reader = new BinaryReader(stream);
			if (bHeaderOnly)
			{
				section.DeserializeHeader(reader, true);
			}
			else
			{
				section.Deserialize(reader, true);
			}
			AnimationCycle cycle = GetCycle(section.Cycle);
			EventSection existing = cycle.GetSection(section);
			if (existing != null)
			{
				cycle.Events.Remove(existing);
			}
			cycle.AddEventSection(section);
			return section;
		}

		public FlowSection ReadFlowSection(Stream stream, bool bHeaderOnly)
		{
			FlowSection section = new FlowSection();
			BinaryReader reader = new BinaryReader(stream);
			if (bHeaderOnly)
			{
				section.DeserializeHeader(reader, true);
			}
			else
			{
				section.Deserialize(reader, true);
			}
			AnimationCycle cycle = GetCycle(section.Cycle);
			FlowSection existing = cycle.GetSection(section);
			if (existing != null)
			{
				cycle.Flows.Remove(existing);
			}
			cycle.AddFlowSection(section);
			return section;
		}

		protected AnimationCycle GetCycle(int nCycle)
		{
			AnimationCycle cycle = m_container[nCycle];
			if (cycle == null)
			{
				cycle = new AnimationCycle(nCycle);
				m_container[nCycle] = cycle;
			}
			return cycle;
		}
	}
}
