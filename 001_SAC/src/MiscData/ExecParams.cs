namespace MiscData
{
    /// <summary>
    /// Launch options that ArgsHelpForm shows as check boxes (!conf, !debug, !lib_m, !supr).
    /// </summary>
    public struct ExecParams
    {
        public bool help_conf;
        public bool debug;
        public bool lib_mode;
        public bool SupprIO;

        /// <summary>
        /// Initialises the fields that need it; the four flags start false.
        /// </summary>
        public void ic()
        {
        }
    }
}
