// A stand-in for the host's application framework (Welririx.Core), which is not to be had:
// only the members that the applets and the example call.
namespace Welririx.Core
{
    using System;

    public enum ResultSeverity
    {
        Success,
        Warning,
        Error
    }

    /// <summary>
    /// The outcome of a call: a code, a severity and a description.
    /// </summary>
    public class Result
    {
        public static readonly Result Success = new Result( 0, ResultSeverity.Success, "" );

        public Result( long code, ResultSeverity severity, string description )
            : this( null, code, severity, description )
        {
        }

        public Result( object source, long code, ResultSeverity severity, string description )
        {
            Code = code;
            Severity = severity;
            Description = description;
        }

        public long Code { get; private set; }
        public ResultSeverity Severity { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// True for Success and Warning.
        /// </summary>
        public bool IsSuccess
        {
            get { return Severity != ResultSeverity.Error; }
        }

        /// <summary>
        /// The more severe of the two; the left one on a tie.
        /// </summary>
        public static Result operator +( Result left, Result right )
        {
            return right.Severity > left.Severity ? right : left;
        }
    }

    public static class NullDefault
    {
        public const string StringDefault = "";
    }
}

namespace Welririx.Core.BatchProcessing
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    /// <summary>
    /// An applet that configures a step of a batch task.
    /// </summary>
    public interface ITaskApplet
    {
        string TaskConfig { get; set; }
        string TaskConfigPageName { get; }
        Result InitViewEx( object key, string id, string config );
        Result InitViewEx( object key, string id, string config, string taskType );
    }

    /// <summary>
    /// The host's batch processing: keeps each scheduled task in its log and runs the waiting
    /// ones when the host calls RunScheduled.
    /// </summary>
    public static class BatchProcessor
    {
        public const string Scheduled = "Scheduled";
        public const string Completed = "Completed";
        public const string Failed = "Failed";

        private static List<Tuple<DataRow, Func<Result>>> _waiting = new List<Tuple<DataRow, Func<Result>>>();

        static BatchProcessor()
        {
            Log = new DataTable( "BatchLog" );
            Log.Columns.Add( "Task" );
            Log.Columns.Add( "ScheduledBy" );
            Log.Columns.Add( "Scheduled", typeof( DateTime ) );
            Log.Columns.Add( "Status" );
            Log.Columns.Add( "Description" );
        }

        /// <summary>
        /// The task log: Task, ScheduledBy, Scheduled, Status, Description.
        /// </summary>
        public static DataTable Log { get; private set; }

        public static void Schedule( string task, string user, Func<Result> run )
        {
            _waiting.Add( Tuple.Create( Log.Rows.Add( task, user, DateTime.Now, Scheduled, "" ), run ) );
        }

        /// <summary>
        /// Runs each waiting task in turn and records how it ended.
        /// </summary>
        public static void RunScheduled()
        {
            List<Tuple<DataRow, Func<Result>>> runs = _waiting;
            _waiting = new List<Tuple<DataRow, Func<Result>>>();
            foreach( Tuple<DataRow, Func<Result>> run in runs )
            {
                try
                {
                    Result r = run.Item2();
                    run.Item1["Status"] = r.IsSuccess ? Completed : Failed;
                    run.Item1["Description"] = r.Description;
                }
                catch( Exception e )
                {
                    run.Item1["Status"] = Failed;
                    run.Item1["Description"] = e.Message;
                }
            }
        }
    }
}
