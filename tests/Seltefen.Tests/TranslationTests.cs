using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Seltefen.Priv;
using Xunit;

namespace Seltefen.Tests
{
    [Collection("Dispaccio")]
    public class TranslationTests
    {
        private readonly Dispaccio d = TestEnv.Offline();

        /// <summary>
        /// The codes the program shows: in the sources, comments left out, the literals given to GetTranslation
        /// or TradCode, the txt_/btn_/par_/menu_ literals of the code and the parameters whose Description or
        /// CodTranslation is shown, and the captions of the parameters the screens name with ParamName; in the
        /// data set, the functions, the scope lines, the parameter options and the OBD PIDs with their results.
        /// Each needs a text in every dictionary of the distribution.
        /// </summary>
        [Fact]
        public void EveryCodeTheProgramShowsHasATextInEachDictionary()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "GalneLix.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            Regex stringOrComment = new Regex(@"@""(?:[^""]|"""")*""|""(?:[^""\\\n]|\\.)*""|'(?:[^'\\\n]|\\.)'|//[^\n]*|/\*[\s\S]*?\*/|<!--[\s\S]*?-->");
            Func<string, string> read = ext => string.Join("\n", new[] { "GalneLix", "Seltefen" }
                .SelectMany(p => Directory.GetFiles(Path.Combine(root, p, "src"), "*" + ext, SearchOption.AllDirectories)).Where(f => f.EndsWith(ext))
                .Select(f => stringOrComment.Replace(File.ReadAllText(f), m => "/<".Contains(m.Value[0]) ? string.Empty : m.Value)));
            string cs = read(".cs"), xaml = read(".xaml"), all = cs + xaml;
            List<Models.Parameter> parameters = d.Rep.GetAllParameters().ToList();

            List<string> codes = Regex.Matches(all, @"(?:GetTranslation\(\s*|TradCode\s*=\s*)""([^""{]+)""").Cast<Match>()
                .Concat(Regex.Matches(cs, @"""((?:txt|btn|par|menu)_\w+)""").Cast<Match>()).Select(m => m.Groups[1].Value)
                .Concat(Regex.Matches(all, @"\b([A-Z][A-Z0-9_]*)\.(?:Description|CodTranslation)\b").Cast<Match>()
                    .Select(m => parameters.FirstOrDefault(p => p.Name == m.Groups[1].Value)?.CodTranslation))
                .Concat(Regex.Matches(xaml, @"<local:ucParaLabel\w+[^>]*\bParamName=""(\w+)""").Cast<Match>().Select(m => m.Groups[1].Value)
                    .Select(n => new { n, p = (Parametro)d.ViewModelOneInstance.GetParametroByName(n) ?? d.ViewModelOneInstance.GetParametroEXByName(n) })
                    .Where(x => x.p != null).Select(x => string.IsNullOrEmpty(x.p.CodTranslation) ? x.n + " (no caption)" : x.p.CodTranslation))
                .Concat(d.DistributionFunctionList.Select(x => x.CodFunction))
                .Concat(parameters.Where(p => (p.TAG ?? string.Empty).Contains("SCOPE")).Select(p => p.CodTranslation))
                .Concat(d.Rep.GetAllParameterValues(d.DistributionInUse.CodDistribution).Select(x => x.CodTranslation))
                .Concat(d.Rep.GetAllPidParameters().ToList().SelectMany(p => Enumerable.Range(0, 256)
                    .Select(v => d.Rep.GetPidParameterResultsByCode(p.CodPidParameter, v).CodTranslation).Concat(new[] { p.CodTranslation })))
                .Where(c => !string.IsNullOrEmpty(c)).Distinct().ToList();

            Assert.NotEmpty(d.DictionarList);
            List<string> missing = d.DictionarList.SelectMany(dictionar =>
            {
                HashSet<string> texts = new HashSet<string>(d.Rep.GetAllTranslations(dictionar.CodDictionar).Where(t => !string.IsNullOrEmpty(t.Text)).Select(t => t.CodTranslation));
                return codes.Where(c => !texts.Contains(c)).Select(c => dictionar.CodDictionar + " " + c);
            }).ToList();
            Assert.True(missing.Count == 0, "No text: " + string.Join(", ", missing));
        }
    }
}
