/*
 * The scheduled activity model under Mono. ScheduledGridCtrl cannot be constructed here (its XAML needs
 * WPF), but the view model it makes in SetData loads with the WPF stand-ins (stubs/WpfTypes) beside
 * the tests, so the test does what SetData and SetStaggerAlignUpdate hand to it, with no owner control.
 */
using System;
using System.IO;
using System.Linq;
using ScheduledGrid.Model;
using Xunit;

namespace ScheduledGrid.Tests
{
    public class ScheduledGridTests
    {
        private static string ReadSample(string strName)
        {
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strName));
        }

        [Fact]
        public void StaggerAlignUpdateKeepsTheActivityTriggers()
        {
            // As SetData: the model is built from the XML, then initialized after the load.
            ScheduledGridViewModel viewModel = new ScheduledGridViewModel(null, ReadSample("ScheduledActivities.xml"), "");
            viewModel.PerformPostDataLoadInitialization();
            // As SetStaggerAlignUpdate: the host's update of activity 103 moves its start date.
            viewModel.SetStaggerAlignUpdate(ReadSample("StaggerAlignUpdate.xml"));

            ScheduledActivity activity = viewModel.Single(a => 103 == a.Tag);
            Assert.Equal(new DateTime(2024, 9, 1, 1, 0, 0), activity.StartDate);
            Assert.Equal(501, Assert.Single(activity.Triggers.Triggers).Tag);
        }
    }
}
