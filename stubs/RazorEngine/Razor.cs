// Stand-in for the RazorEngine package, which is not served: Razor.Parse renders a template
// string (starting with "@model <type>") against a model through the served RazorLight package.
using RazorLight;

namespace RazorEngine
{
    public static class Razor
    {
        private static readonly RazorLightEngine Engine = new RazorLightEngineBuilder()
            .UseNoProject()
            .SetOperatingAssembly(typeof(Razor).Assembly)
            .UseMemoryCachingProvider()
            .Build();

        public static string Parse(string template, object model)
        {
            Engine.Options.AdditionalMetadataReferences.Add(Microsoft.CodeAnalysis.MetadataReference.CreateFromFile(model.GetType().Assembly.Location));
            return Engine.CompileRenderStringAsync(template.GetHashCode().ToString(), template, model).GetAwaiter().GetResult();
        }
    }
}
