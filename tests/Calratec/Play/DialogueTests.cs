/*
 * Loads Yarn dialogue projects from the build's Content folder and runs them. One test checks that
 * a loaded project's Start node shows its single line as its key and ends after one continue. The
 * other checks that each command and function a wild citizen's script can call sends its request
 * to the local server. For that, it puts a citizen, an entity, a completed quest and a dialogue
 * context into the client's static state, subscribes a recorder to each network event key, and
 * undoes all of it in its finally block.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Calratec.Dialogue;
using Calratec.GameModels;
using Calratec.GameModels.Managers;
using Calratec.GameModels.Models.Citizens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using ObteRa.Models.Citizen;
using ObteRa.Server;
using Shared.Data;
using Shared.Entity;
using Shared.Models.Quests;
using Shared.Text;
using Tests.ObteRa;
using Tests.Shared;

namespace Tests.Calratec.Play;

[Collection(SharedDataCollection.Name)]
public class DialogueTests
{
    /// <summary>
    /// The dialogue's Yarn runtime, as the commands and functions that scripts call reach the runner.
    /// </summary>
    private sealed class ScriptedDialogueRunner(Guid contextId, YarnProject project) : DialogueRunner(contextId, project)
    {
        /// <summary>
        /// Exposes the protected runtime so that the test can call the command handler and the
        /// function library directly, without a script to call them.
        /// </summary>
        public Yarn.Dialogue Runtime => YarnDialogue;
    }

    /// <summary>
    /// The project as the game loads it, in the language that the game sets at its start.
    /// </summary>
    private static YarnProject Load(string path)
    {
        // The language code is set through reflection before loading, so the project is read in
        // English.
        typeof(global::Calratec.Globals).GetProperty(nameof(global::Calratec.Globals.LanguageCode))!.SetValue(null, "en");
        return new ContentManager(new GameServiceContainer(), "Content").Load<YarnProject>("dialogue/" + path);
    }

    [Theory]
    [InlineData("citizens/town_citizen/generic_town_citizen")]
    [InlineData("altar/offerings/offerings")]
    public void ADialogueLoadedFromTheContentShowsItsLineAsItsKeyAndEndsAfterIt(string path)
    {
        var runner = new DialogueRunner(Guid.NewGuid(), Load(path));
        var shown = new List<string>();
        bool ended = false;
        // Each shown text is collected, and completion is flagged, so both can be checked after
        // each step.
        runner.TextChanged += (_, text) => shown.Add(text);
        runner.DialogueComplete += (_, _) => ended = true;

        runner.StartDialogue("Start");
        Assert.Equal(["line_Start"], shown);
        Assert.False(ended);

        // InstantText finishes the shown line, and Continue then moves past it, which ends the
        // dialogue.
        runner.InstantText();
        runner.Continue();
        Assert.True(ended);
        Assert.False(runner.IsRunning);
    }

    [Fact]
    public void EachRequestOfTheDialoguesCommandsAndFunctionsReachesTheLocalServer()
    {
        using var server = new TestServer();
        using var ann = new PlayClient(server, "Ann");
        var reached = new ConcurrentQueue<string>();
        string[] keys = ["citizens-send-wild-citizen-to-closest-town", "citizen-apply-citizen-aura", "request-remove-entity", "server-scripts-run",
            "quests-try-add-quest", "quests-perform-hand-in", "quests-try-finish-quest", "citizens-acquire-quest"];
        // Each key gets its own handler that records the key, and the same pairs are used to
        // unsubscribe in the finally block; the queue is concurrent because the handlers run on
        // the server's side while the test reads it.
        var handlers = keys.Select(key => (key, handler: (Action<object>)(_ => reached.Enqueue(key)))).ToArray();
        foreach (var (key, handler) in handlers)
            BaseServer.Instance.NetworkEventBusManager.SubscribeUnsubscribable(key, handler);

        // A citizen met in the world, its entity, and a finished quest to turn in, as the client knows them.
        var citizen = (Citizen)RuntimeHelpers.GetUninitializedObject(typeof(Citizen));
        // Only Model is set on the citizen made without its constructor, and its Id keys the
        // citizen both in ActiveCitizens and in the dialogue context.
        citizen.Model = new CitizenModel(new CitizenArgs { CitizenBaseId = "citizen", Name = new StringId("Ann"), CitizenPersonality = "", CitizenBackground = "" });
        EntityWrapper entity = new EntitySystem(1).NewEntityWrapper()!;
        entity.Id = Guid.NewGuid();
        var contextId = Guid.NewGuid();
        GameState.ActiveCitizens[citizen.Model.Id] = citizen;
        GameState.Entities[entity.Id] = entity;
        // The quest is stored as Complete, so the hand-in and finish commands have a finished
        // quest to act on.
        GameState.ActiveWorldQuests["solinus:phoenix"] = new QuestInstanceModel { QuestId = "solinus:phoenix", ObjectivesState = new(), State = QuestState.Complete };
        // The context ties contextId to this citizen and entity, and the runner below is given the
        // same id.
        DialogueManager.SetDialogueContext(contextId, new CandideDialogueContext { CurrentCitizenId = citizen.Model.Id, EntityId = entity.Id });
        try
        {
            var runtime = new ScriptedDialogueRunner(contextId, Load("citizens/wild_citizen/generic_wild_citizen")).Runtime;
            // There is one command for each key but the last; the aura argument is the first key
            // of the aura database.
            foreach (string command in new[] { "SendCitizenToTown", "GiveCurrentCitizenAura " + CitizenAuraDatabase.DataMap.Keys.First(), "KillEntity",
                         "RunServerScript script", "StartNpcQuest solinus:phoenix", "HandInItem solinus:phoenix quest:phoenix_ash 1 True", "TryFinishQuest solinus:phoenix" })
            {
                runtime.CommandHandler!(new Yarn.Command(command));
            }

            // AcquireCitizenQuest is a function rather than a command, so it is looked up in the
            // library and invoked with no arguments.
            runtime.Library.GetFunction("AcquireCitizenQuest").DynamicInvoke();

            PlayClient.Pump(() => reached.Count == keys.Length);
            // Pump waits for eight arrivals, and the sorted comparison then requires each key
            // exactly once, in any order.
            Assert.Equal(keys.Order(), reached.Order());
        }
        finally
        {
            // The handlers and the static client state are removed even when an assertion fails,
            // since the collection's other tests share them.
            foreach (var (key, handler) in handlers)
                BaseServer.Instance.NetworkEventBusManager.Unsubscribe(key, handler);
            GameState.ActiveCitizens.Remove(citizen.Model.Id);
            GameState.Entities.Remove(entity.Id);
            GameState.ActiveWorldQuests.Remove("solinus:phoenix");
            DialogueManager.RemoveDialogueContext(contextId);
        }
    }
}
