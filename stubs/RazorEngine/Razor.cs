// Stand-in for the RazorEngine package, which is not served: Razor.Parse renders a template
// string (starting with "@model <type>") against a model through the served RazorLight package.
using System.Collections.Generic;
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

        private static readonly HashSet<System.Reflection.Assembly> ModelAssemblies = new HashSet<System.Reflection.Assembly>();

        public static string Parse(string template, object model)
        {
            lock (ModelAssemblies)
                if (ModelAssemblies.Add(model.GetType().Assembly))
                    Engine.Options.AdditionalMetadataReferences.Add(Microsoft.CodeAnalysis.MetadataReference.CreateFromFile(model.GetType().Assembly.Location));
            return Engine.CompileRenderStringAsync(template.GetHashCode().ToString(), template, model).GetAwaiter().GetResult();
        }
    }
}
