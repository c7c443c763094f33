namespace VelbeTix
{
    /// <summary>
    /// Tipologia di richiesta di supporto
    /// </summary>
    public enum SubmitRequestType
    {
        /// <summary>
        /// First member, so it is the default value (zero).
        /// </summary>
        NotSpecified,
        Bug,
        NewRequest,
        Advice,
        Congraturation,
        Other

    }
}
