partial class CryptoHelper2
{
    /// <summary>
    /// The credit device's base keys are not in this source: nothing is set here, so the key
    /// fields stay null and the key exchange stops at them.
    /// </summary>
    public void InitializeKeys()
    {
    }
}
