/*
 * Loads script text from content and wraps it, together with its file name and owning entity, in a
 * Script.
 */
using Calratec.Scripts;
using Shared.Entity;

namespace Calratec.Database.Importers
{
    public static class ScriptImporter
    {
        public static Script ImportEvent(string fileName, EntityWrapper owner)
        {
            return new Script(ImportScript(fileName), fileName, owner);
        }
        public static string ImportScript(string fileName)
        {
            // The scripts folder prefix is added only once: 'intro' becomes 'scripts/intro', while
            // 'scripts/intro' is left as it is.
            if (!fileName.StartsWith("scripts/"))
            {
                fileName = $"scripts/{fileName}";
            }
            return Globals.ContentManager.Load<string>(fileName);
        }
    }
}
