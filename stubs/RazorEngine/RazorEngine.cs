// Stand-in for RazorEngine (Razor templates outside ASP.NET; not served by any registry): hands the
// templates on to RazorLight. Model and view bag reach the template as Model and ViewBag; output is
// HTML-encoded unless the configuration names the raw string factory.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using System.Threading.Tasks;
using RazorEngine.Configuration;
using RazorEngine.Templating;
using RazorEngine.Text;
using RazorLight;

namespace RazorEngine
{
    public static class Engine
    {
        private static IRazorEngineService razor;

        /// <summary>
        /// The process-wide service; until one is set it is made from the default configuration.
        /// </summary>
        public static IRazorEngineService Razor
        {
            get => razor ?? (razor = RazorEngineService.Create(new TemplateServiceConfiguration()));
            set => razor = value;
        }
    }
}

namespace RazorEngine.Text
{
    public interface IEncodedStringFactory
    {
    }

    public class RawStringFactory : IEncodedStringFactory
    {
    }

    public class HtmlEncodedStringFactory : IEncodedStringFactory
    {
    }
}

namespace RazorEngine.Configuration
{
    public class TemplateServiceConfiguration
    {
        public IEncodedStringFactory EncodedStringFactory { get; set; } = new HtmlEncodedStringFactory();
    }
}

namespace RazorEngine.Templating
{
    public class DynamicViewBag
    {
        private readonly ExpandoObject values = new ExpandoObject();

        public void AddValue(string propertyName, object value)
        {
            ((IDictionary<string, object>)values)[propertyName] = value;
        }

        internal ExpandoObject Values => values;
    }

    public interface IRazorEngineService
    {
        /// <summary>
        /// Compiles the template under the key unless that key is already compiled, then runs it.
        /// </summary>
        string RunCompile(string templateSource, string name, Type modelType, object model, DynamicViewBag viewBag);
    }

    public static class RazorEngineServiceExtensions
    {
        public static string RunCompile(this IRazorEngineService service, string templateSource, string name, Type modelType = null, object model = null, DynamicViewBag viewBag = null)
        {
            return service.RunCompile(templateSource, name, modelType, model, viewBag);
        }
    }

    public static class RazorEngineService
    {
        public static IRazorEngineService Create(TemplateServiceConfiguration config)
        {
            return new RazorLightService(config);
        }

        private class RazorLightService : IRazorEngineService
        {
            private readonly RazorLightEngine engine;

            public RazorLightService(TemplateServiceConfiguration config)
            {
                var builder = new RazorLightEngineBuilder()
                    .UseNoProject()
                    .SetOperatingAssembly(Assembly.GetEntryAssembly() ?? typeof(RazorLightService).Assembly)
                    .UseMemoryCachingProvider();
                if (config.EncodedStringFactory is RawStringFactory)
                    builder = builder.DisableEncoding();
                engine = builder.Build();
            }

            public string RunCompile(string templateSource, string name, Type modelType, object model, DynamicViewBag viewBag)
            {
                // Run off the caller's synchronization context, so a call from the UI thread
                // cannot deadlock on the engine's continuations.
                return Task.Run(() => engine.CompileRenderStringAsync(name, templateSource, model, viewBag?.Values)).GetAwaiter().GetResult();
            }
        }
    }
}
