// A small project plan in a Gantt chart: the table of activities on the left,
// their bars on a time scale on the right. "Build" sums up its two steps;
// "Build" may start once "Design" is finished.
// The chart needs a licence key from the vendor; without one, the program
// says so and exits.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ILOG.Views.Gantt;
using ILOG.Views.Gantt.Data;
using ILOG.Views.Gantt.Windows.Forms;

public class GanttExample : Form
{
    static IActivity Add(IGanttModel model, IActivityCollection into, string id, string name, DateTime start, int days)
    {
        IActivity activity = model.NewActivity();
        activity.ID = id;
        activity.Name = name;
        activity.TimeInterval = new DateTimeInterval(start, TimeSpan.FromDays(days));
        into.Add(activity);
        return activity;
    }

    public GanttExample()
    {
        SimpleGanttModel model = new SimpleGanttModel();
        DateTime start = new DateTime(2024, 3, 4);
        IActivity design = Add(model, model.Activities, "A1", "Design", start, 3);
        IActivity build = Add(model, model.Activities, "A2", "Build", start.AddDays(3), 0);
        Add(model, build.ChildActivities, "A21", "Frame", start.AddDays(3), 4);
        Add(model, build.ChildActivities, "A22", "Walls", start.AddDays(5), 3);
        Add(model, model.Activities, "A3", "Review", start.AddDays(8), 1);
        model.Constraints.Add(model.NewConstraint(design, build, ConstraintType.EndToStart));

        Text = "Gantt example";
        ClientSize = new Size(800, 300);
        GanttChart chart = new GanttChart();
        chart.Dock = DockStyle.Fill;
        chart.GanttModel = model;
        Controls.Add(chart);
        chart.VisibleTimeInterval = new DateTimeInterval(start.AddDays(-1), start.AddDays(11));
    }

    [STAThread]
    public static int Main()
    {
        Application.EnableVisualStyles();
        try {
            Application.Run(new GanttExample());
            return 0;
        } catch (LicenseException e) {
            Console.Error.WriteLine("GanttExample: the Gantt chart needs a licence key: " + e.Message);
            return 1;
        }
    }
}
