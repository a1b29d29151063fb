namespace Welririx.Resources
{
    /// <summary>
    /// How the CASS Validation batch task runs; serialized as XML in the task's configuration.
    /// </summary>
    public class CassTaskCondition
    {
        /// <summary>
        /// The name of the CassValidationRunOption to run.
        /// </summary>
        public string CassValidationRunOption { get; set; }
    }
}
