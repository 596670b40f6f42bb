using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ILOG.Views.Gantt.Data;

namespace ILOG.Views.Gantt.Windows.Forms
{
    /// <summary>
    /// Cuts, copies and pastes the activities, resources and reservations selected
    /// in a row controller through the system clipboard.
    /// </summary>
    /// <remarks>
    /// The clipboard holds the values of the serializable properties (see
    /// <see cref="GanttDescriptor.GetSerializableProperties(object)"/>) of the
    /// copied objects, with their sub-activities or sub-resources; a reservation
    /// also keeps the IDs of its activity and resource. Pasting creates new objects
    /// in the model of the controller, after its current row; an ID is kept only
    /// when no other object of the model has it.
    /// </remarks>
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class GanttClipboard
    {
        private static readonly string ActivitiesFormat = typeof(IActivity).FullName;
        private static readonly string ResourcesFormat = typeof(IResource).FullName;
        private static readonly string ReservationsFormat = typeof(IReservation).FullName;

        private GanttClipboard()
        {
        }

        /// <summary>
        /// The values copied from an activity, a resource or a reservation.
        /// </summary>
        [Serializable]
        private class Entry
        {
            internal string[] Names;
            internal object[] Values;
            internal Entry[] Children;
            internal string ActivityID; // of the activity, or of a reservation's activity
            internal string ResourceID; // of the resource, or of a reservation's resource
        }

        public static void CopyToClipboard(IActivityRowController controller)
        {
            ArrayList entries = new ArrayList();
            IActivity top = null;
            foreach (IActivity activity in controller.GetSelectedActivities())
            {
                if (top == null || !GanttModelUtil.IsAnAncestorActivity(top, activity))
                {
                    entries.Add(Save(activity));
                    top = activity;
                }
            }
            SetData(ActivitiesFormat, entries);
        }

        public static void CutToClipboard(IActivityRowController controller, bool sorted)
        {
            CopyToClipboard(controller);
            GanttModelUtil.RemoveActivities(controller.GetSelectedActivities(), true, sorted);
        }

        public static void PasteActivitiesFromClipboard(IActivityRowController controller)
        {
            Entry[] entries = GetData(ActivitiesFormat);
            if (entries == null)
            {
                return;
            }
            IGanttModel model = controller.GanttModel;
            IActivity current = controller.GetCurrentActivity();
            IActivityCollection activities = current == null || current.Parent == null ?
                model.Activities : current.Parent.ChildActivities;
            PasteActivities(model, activities, current == null ? activities.Count : activities.IndexOf(current) + 1, entries);
        }

        private static void PasteActivities(IGanttModel model, IActivityCollection activities, int index, Entry[] entries)
        {
            foreach (Entry entry in entries)
            {
                IActivity activity = model.NewActivity();
                Restore(activity, entry, model.FindActivity(entry.ActivityID) == null);
                activities.Insert(index++, activity);
                PasteActivities(model, activity.ChildActivities, 0, entry.Children);
            }
        }

        public static void CopyToClipboard(IResourceRowController controller)
        {
            ArrayList entries = new ArrayList();
            IResource top = null;
            foreach (IResource resource in controller.GetSelectedResources())
            {
                if (top == null || !GanttModelUtil.IsAnAncestorResource(top, resource))
                {
                    entries.Add(Save(resource));
                    top = resource;
                }
            }
            SetData(ResourcesFormat, entries);
        }

        public static void CutToClipboard(IResourceRowController controller, bool sorted)
        {
            CopyToClipboard(controller);
            GanttModelUtil.RemoveResources(controller.GetSelectedResources(), true, sorted);
        }

        public static void PasteResourcesFromClipboard(IResourceRowController controller)
        {
            Entry[] entries = GetData(ResourcesFormat);
            if (entries == null)
            {
                return;
            }
            IGanttModel model = controller.GanttModel;
            IResource current = controller.GetCurrentResource();
            IResourceCollection resources = current == null || current.Parent == null ?
                model.Resources : current.Parent.ChildResources;
            PasteResources(model, resources, current == null ? resources.Count : resources.IndexOf(current) + 1, entries);
        }

        private static void PasteResources(IGanttModel model, IResourceCollection resources, int index, Entry[] entries)
        {
            foreach (Entry entry in entries)
            {
                IResource resource = model.NewResource();
                Restore(resource, entry, model.FindResource(entry.ResourceID) == null);
                resources.Insert(index++, resource);
                PasteResources(model, resource.ChildResources, 0, entry.Children);
            }
        }

        public static void CopyToClipboard(IReservationRowController controller)
        {
            ArrayList entries = new ArrayList();
            foreach (IReservation reservation in controller.GetSelectedReservations())
            {
                entries.Add(Save(reservation));
            }
            SetData(ReservationsFormat, entries);
        }

        public static void CutToClipboard(IReservationRowController controller)
        {
            CopyToClipboard(controller);
            controller.GanttModel.Reservations.RemoveRange(controller.GetSelectedReservations());
        }

        /// <summary>
        /// Pastes the reservations of the clipboard whose activity and resource
        /// are found (by ID) in the model of the controller and not yet reserved
        /// together: a model holds one reservation per activity and resource.
        /// </summary>
        public static void PasteReservationsFromClipboard(IReservationRowController controller)
        {
            Entry[] entries = GetData(ReservationsFormat);
            if (entries == null)
            {
                return;
            }
            IGanttModel model = controller.GanttModel;
            ArrayList reservations = new ArrayList();
            foreach (Entry entry in entries)
            {
                IActivity activity = model.FindActivity(entry.ActivityID);
                IResource resource = model.FindResource(entry.ResourceID);
                if (activity != null && resource != null && model.FindReservation(activity.ID, resource.ID) == null)
                {
                    IReservation reservation = model.NewReservation(activity, resource);
                    Restore(reservation, entry, false);
                    reservations.Add(reservation);
                }
            }
            model.Reservations.AddRange((IReservation[])reservations.ToArray(typeof(IReservation)));
        }

        private static Entry Save(object item)
        {
            ArrayList names = new ArrayList();
            ArrayList values = new ArrayList();
            foreach (PropertyDescriptor pd in GanttDescriptor.GetSerializableProperties(item))
            {
                object value = pd.GetValue(item);
                if (!pd.IsReadOnly && (value == null || value.GetType().IsSerializable))
                {
                    names.Add(pd.Name);
                    values.Add(value);
                }
            }
            Entry entry = new Entry();
            entry.Names = (string[])names.ToArray(typeof(string));
            entry.Values = values.ToArray();
            IEnumerable children = item is IActivity ? (IEnumerable)((IActivity)item).ChildActivities :
                item is IResource ? ((IResource)item).ChildResources : (IEnumerable)new object[0];
            ArrayList entries = new ArrayList();
            foreach (object child in children)
            {
                entries.Add(Save(child));
            }
            entry.Children = (Entry[])entries.ToArray(typeof(Entry));
            IActivity activity = item is IReservation ? ((IReservation)item).Activity : item as IActivity;
            IResource resource = item is IReservation ? ((IReservation)item).Resource : item as IResource;
            entry.ActivityID = activity != null ? activity.ID : null;
            entry.ResourceID = resource != null ? resource.ID : null;
            return entry;
        }

        private static void Restore(object item, Entry entry, bool keepID)
        {
            PropertyDescriptorCollection properties = GanttDescriptor.GetSerializableProperties(item);
            for (int i = 0; i < entry.Names.Length; i++)
            {
                PropertyDescriptor pd = properties[entry.Names[i]];
                if (pd != null && (keepID || entry.Names[i] != "ID"))
                {
                    pd.SetValue(item, entry.Values[i]);
                }
            }
        }

        private static void SetData(string format, ArrayList entries)
        {
            Clipboard.SetDataObject(new DataObject(format, (Entry[])entries.ToArray(typeof(Entry))));
        }

        private static Entry[] GetData(string format)
        {
            IDataObject data = Clipboard.GetDataObject();
            return data == null ? null : data.GetData(format) as Entry[];
        }
    }
}
