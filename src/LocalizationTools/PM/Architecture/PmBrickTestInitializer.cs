using System.Xml;
using ParametersManager.Architecture;

namespace LocalizationTools.PM.Architecture
{
    /// <summary>
    /// Runs a parameters manager brick outside the DTM, on the tools' kernel and module: it loads
    /// the brick configuration and context files (paths relative to the working directory), then
    /// initializes the brick, whose port loads and reads the models.
    /// </summary>
    public class PmBrickTestInitializer
    {
        private const string brickId = "ParametersManager";

        public readonly IParametersManagerPort parametersManagerPort;

        public PmBrickTestInitializer(string configFile, string contextFile, ILog logger)
        {
            MyKernel kernel = new MyKernel(logger);
            ParametersManagerBrick brick = new ParametersManagerBrick();

            XmlDocument configuration = new XmlDocument();
            configuration.Load(configFile);
            brick.Load(new MyModule(), kernel, brickId, configuration, string.Empty);

            XmlDocument context = new XmlDocument();
            context.Load(contextFile);
            brick.LoadContext(context.DocumentElement);

            brick.Initialize();
            brick.PostInitialize();
            parametersManagerPort = brick.parameterManagerPort;
        }
    }
}
