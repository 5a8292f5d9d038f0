using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;
using System.Reflection.Metadata;

namespace TorleLor.Editor.Models.History
{
    public abstract class UpdateItem : EditorActionHistoryItem
    {
        protected UpdateItem()
        {

        }
    }


    /// <summary>
    /// History entry for a change to one connection. It has no detail list, so HasDetails stays
    /// false.
    /// </summary>
    public class UpdateConnection : UpdateItem
    {
        public UpdateConnection(IIOConnection connection)
        {
            Connection = connection;

            ActionType = HistoryEditorAction.UpdateConnection;
            HasDetails = false;
        }


        public IIOConnection Connection { get; }

        public override HistoryActivityData GetActionData()
        {
            HistoryActivityData data = new HistoryActivityData();

            // Since this update is a result of a drag/drop operation
            // it needs to be flaged as a single step since
            // the "update type" within a connection will not be updated
            // i.e. Middle Point A moved to Middle Point B; Things to save "A" and "B"

            HistoryItemConnectionData connectionData = Connection.GetDataItem();
            connectionData.Type = ConnectionChangeType.SingleStep;

            data.Connections.Add(connectionData);

            return data;
        }
    }


    /// <summary>
    /// Base for the change records of a connection. UpdateType tells which change a record
    /// describes.
    /// </summary>
    public abstract record UpdateConnectionData
    {
        public UpdateConnectionType UpdateType { get; init; }
    }


    public record UpdateConnectionSegmentData : UpdateConnectionData
    {
        /// <summary>
        /// Index of the middle point the change applies to.
        /// </summary>
        public int SegmentIndex { get; init; }
        public double XOld { get; init; }
        public double YOld { get; init; }
        public double XNew { get; init; }
        public double YNew { get; init; }


        /// <summary>
        /// Adding a point has no earlier location, so the old and new coordinates are both set to
        /// the added point.
        /// </summary>
        public static UpdateConnectionSegmentData AddedSegment(int index, double x, double y)
        {
            // When a segment is added it contains a point (x,y)
            // x,y the location of the added middle point

            return new UpdateConnectionSegmentData()
            {
                SegmentIndex = index,
                XOld = x,
                YOld = y,
                XNew = x,
                YNew = y,
                UpdateType = UpdateConnectionType.AddedSegment
            };
        }

        /// <summary>
        /// Old and new coordinates both hold the removed point, so undo can put it back at the same
        /// index.
        /// </summary>
        public static UpdateConnectionSegmentData RemovedSegment(int index, double x, double y)
        {
            // When a segment is removed it contains a point (x,y)
            // x,y the location of the removed middle point
            // index: the index of the middle point before it was removed

            return new UpdateConnectionSegmentData()
            {
                SegmentIndex = index,
                XOld = x,
                YOld = y,
                XNew = x,
                YNew = y,
                UpdateType = UpdateConnectionType.RemovedSegment
            };
        }

        public static UpdateConnectionSegmentData MovedSegment(int index, double xold, double yold, double xnew, double ynew)
        { 
            // When a segment is moved it contains a previous and a new location
            // During the move operation the connection is in the "Updating" mode
            // The segment is moved using the drag and drop operator, this is considered 1 operation

            return new UpdateConnectionSegmentData()
            {
                SegmentIndex = index,
                XOld = xold,
                YOld = yold,
                XNew = xnew,
                YNew = ynew,
                UpdateType = UpdateConnectionType.MovedSegment
            };
        }
    }
}
