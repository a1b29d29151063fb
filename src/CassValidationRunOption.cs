namespace Welririx.Resources
{
    /// <summary>
    /// The runs of the CASS setup menu that the CASS Validation batch task can make.
    /// </summary>
    public enum CassValidationRunOption
    {
        CertifyContacts,
        CertifyAddresses,
        MoveUpdates
    }
}
