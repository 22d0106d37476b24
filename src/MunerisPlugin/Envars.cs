namespace MunerisPlugin
{
    /// <summary>
    /// Fetches the envars, the server's changes to the configuration, when it is set up. The
    /// answer goes into the whole configuration, and the plug-ins are reconfigured when it
    /// changed anything.
    /// </summary>
    public class Envars : Muneris.Plugin
    {
        private Muneris.VariableProvider config;

        public Envars(Muneris.VariableProvider config)
        {
            this.config = config;
        }

        public void Initialize(Muneris.VariableProvider data)
        {
            Muneris.Manager.Request("getEnvars", new EnvarsRequestComplete(this, config));
        }

        /// <summary>
        /// The envars are fetched once, at start; a change they make does not fetch them again.
        /// </summary>
        public void Reconfigure(Muneris.VariableProvider config)
        {
        }
    }
}
