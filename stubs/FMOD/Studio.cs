// Stand-in for the FMOD Studio API, which no package registry serves: a silent engine that keeps
// the state the game reads back (the buses; an instance's playback state and timeline); what the
// game only sets (parameters, volume, pitch, 3D position) is taken and dropped. Banks hold no
// content here, so every "event:/" path names a silent 2D event and every "bus:/" path a bus. An
// event instance plays from start until it is stopped; its timeline runs on the clock. A released
// object's handle is no longer valid.
namespace FMOD.Studio;

[Flags]
public enum INITFLAGS
{
    NORMAL = 0,
    LIVEUPDATE = 1,
}

public enum LOAD_BANK_FLAGS
{
    NORMAL,
}

public enum STOP_MODE
{
    ALLOWFADEOUT,
    IMMEDIATE,
}

public enum PLAYBACK_STATE
{
    PLAYING,
    STOPPED,
}

public struct ADVANCEDSETTINGS
{
    public int cbsize;
    public int commandqueuesize;
    public int handleinitialsize;
    public int studioupdateperiod;
    public int idlesampledatapoolsize;
}

public struct System
{
    private StudioState? _state;

    public static RESULT create(out System system)
    {
        system = new System { _state = new StudioState() };
        return RESULT.OK;
    }

    /// <summary>
    /// Accepted: a silent engine has no command queue or sample pool to size.
    /// </summary>
    public RESULT setAdvancedSettings(ADVANCEDSETTINGS settings) => Handle.Change(_state, _ => { });

    public RESULT getCoreSystem(out FMOD.System coreSystem)
    {
        coreSystem = default;
        return Handle.Change(_state, _ => { });
    }

    public RESULT initialize(int maxChannels, INITFLAGS studioFlags, FMOD.INITFLAGS flags, IntPtr extraDriverData) =>
        Handle.Change(_state, _ => { });

    /// <summary>
    /// The file must exist; its content is not read, as the events are made on demand.
    /// </summary>
    public RESULT loadBankFile(string filename, LOAD_BANK_FLAGS flags, out Bank bank)
    {
        bank = default;
        lock (Handle.Sync)
        {
            RESULT result = Handle.Check(_state);
            if (result != RESULT.OK)
            {
                return result;
            }

            if (!File.Exists(filename))
            {
                return RESULT.ERR_FILE_NOTFOUND;
            }

            var state = new BankState(_state!, "bank:/" + Path.GetFileNameWithoutExtension(filename));
            _state!.Banks.Add(state);
            bank = new Bank(state);
            return RESULT.OK;
        }
    }

    public RESULT getBankList(out Bank[] array) => Handle.Read(_state, s => s.Banks.Select(b => new Bank(b)).ToArray(), [], out array);

    /// <summary>
    /// Every "bus:/" path names a bus, made on first use.
    /// </summary>
    public RESULT getBus(string path, out Bus bus)
    {
        RESULT result = Lookup(path, "bus:/", s => s.Buses, s => new BusState(s), out BusState? state);
        bus = state == null ? default : new Bus(state);
        return result;
    }

    /// <summary>
    /// Every "event:/" path names a silent event, made on first use.
    /// </summary>
    public RESULT getEvent(string path, out EventDescription description)
    {
        RESULT result = Lookup(path, "event:/", s => s.Events, s => new DescriptionState(s, path), out DescriptionState? state);
        description = state == null ? default : new EventDescription(state);
        return result;
    }

    public RESULT setListenerAttributes(int listener, ATTRIBUTES_3D attributes) => Handle.Change(_state, _ => { });

    public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => Handle.Change(_state, _ => { });

    public RESULT update() => Handle.Change(_state, _ => { });

    /// <summary>
    /// Ends the system: every bank, bus, event and instance handle from it stops being valid.
    /// </summary>
    public RESULT release() => Handle.Change(_state, s => s.Released = true);

    private RESULT Lookup<T>(string path, string prefix, Func<StudioState, Dictionary<string, T>> all,
        Func<StudioState, T> create, out T? found) where T : Handle
    {
        found = null;
        lock (Handle.Sync)
        {
            RESULT result = Handle.Check(_state);
            if (result != RESULT.OK || !path.StartsWith(prefix, StringComparison.Ordinal))
            {
                return result != RESULT.OK ? result : RESULT.ERR_EVENT_NOTFOUND;
            }

            Dictionary<string, T> states = all(_state!);
            if (!states.TryGetValue(path, out found))
            {
                found = create(_state!);
                states[path] = found;
            }

            return RESULT.OK;
        }
    }
}

public struct Bank
{
    private readonly BankState? _state;

    internal Bank(BankState state)
    {
        _state = state;
    }

    public RESULT getPath(out string path) => Handle.Read(_state, s => s.Path, string.Empty, out path);

    /// <summary>
    /// Empty: a bank here holds no event.
    /// </summary>
    public RESULT getEventList(out EventDescription[] array)
    {
        array = [];
        return Handle.Change(_state, _ => { });
    }
}

public struct Bus
{
    private readonly BusState? _state;

    internal Bus(BusState state)
    {
        _state = state;
    }

    public RESULT getVolume(out float volume) => Handle.Read(_state, s => s.Volume, 0, out volume);

    public RESULT setVolume(float volume) => Handle.Change(_state, s => s.Volume = volume);

    public RESULT getMute(out bool mute) => Handle.Read(_state, s => s.Mute, false, out mute);

    public RESULT setMute(bool mute) => Handle.Change(_state, s => s.Mute = mute);

    public RESULT getPaused(out bool paused) => Handle.Read(_state, s => s.Paused, false, out paused);

    public RESULT setPaused(bool paused) => Handle.Change(_state, s => s.Paused = paused);

    /// <summary>
    /// Stops every playing instance: events carry no routing here, so each bus reaches them all.
    /// A silent event has no fade-out, so both modes stop at once.
    /// </summary>
    public RESULT stopAllEvents(STOP_MODE mode) => Handle.Change(_state, s =>
    {
        foreach (InstanceState instance in s.Studio.Events.Values.SelectMany(e => e.Instances))
        {
            instance.Playing = false;
        }
    });
}

public struct EventDescription
{
    private readonly DescriptionState? _state;

    internal EventDescription(DescriptionState state)
    {
        _state = state;
    }

    public bool isValid()
    {
        lock (Handle.Sync)
        {
            return _state?.Alive == true;
        }
    }

    public RESULT getPath(out string path) => Handle.Read(_state, s => s.Path, string.Empty, out path);

    /// <summary>
    /// False: the events here have no spatializer.
    /// </summary>
    public RESULT is3D(out bool is3D)
    {
        is3D = false;
        return Handle.Change(_state, _ => { });
    }

    public RESULT createInstance(out EventInstance instance)
    {
        instance = default;
        lock (Handle.Sync)
        {
            RESULT result = Handle.Check(_state);
            if (result == RESULT.OK)
            {
                var state = new InstanceState(_state!);
                _state!.Instances.Add(state);
                instance = new EventInstance(state);
            }

            return result;
        }
    }

    public RESULT getInstanceList(out EventInstance[] array) =>
        Handle.Read(_state, s => s.Instances.Select(i => new EventInstance(i)).ToArray(), [], out array);

    public RESULT releaseAllInstances() => Handle.Change(_state, s =>
    {
        foreach (InstanceState instance in s.Instances)
        {
            instance.Released = true;
        }

        s.Instances.Clear();
    });

    /// <summary>
    /// Nothing to unload: no sample data is ever loaded.
    /// </summary>
    public RESULT unloadSampleData() => Handle.Change(_state, _ => { });
}

public struct EventInstance
{
    private readonly InstanceState? _state;

    internal EventInstance(InstanceState state)
    {
        _state = state;
    }

    public bool isValid()
    {
        lock (Handle.Sync)
        {
            return _state?.Alive == true;
        }
    }

    public bool hasHandle() => _state != null;

    public RESULT start() => Handle.Change(_state, s =>
    {
        s.Playing = true;
        s.StartedAt = Environment.TickCount64;
    });

    public RESULT stop(STOP_MODE mode) => Handle.Change(_state, s => s.Playing = false);

    /// <summary>
    /// Ends the instance, playing or not; its handle stops being valid.
    /// </summary>
    public RESULT release() => Handle.Change(_state, s =>
    {
        s.Released = true;
        s.Description.Instances.Remove(s);
    });

    public RESULT getPlaybackState(out PLAYBACK_STATE state) =>
        Handle.Read(_state, s => s.Playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED, PLAYBACK_STATE.STOPPED, out state);

    /// <summary>
    /// Milliseconds since start while playing, else 0.
    /// </summary>
    public RESULT getTimelinePosition(out int position) => Handle.Read(_state,
        s => s.Playing ? (int)Math.Min(int.MaxValue, Environment.TickCount64 - s.StartedAt) : 0, 0, out position);

    public RESULT setVolume(float volume) => Handle.Change(_state, _ => { });

    public RESULT setPitch(float pitch) => Handle.Change(_state, _ => { });

    public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) => Handle.Change(_state, _ => { });

    public RESULT set3DAttributes(ATTRIBUTES_3D attributes) => Handle.Change(_state, _ => { });
}

/// <summary>
/// What every handle points at; one lock guards them all, as the game calls from more than one
/// thread.
/// </summary>
internal abstract class Handle
{
    public static readonly object Sync = new();

    public bool Released;

    public abstract bool Alive { get; }

    public static RESULT Check(Handle? handle) => handle?.Alive == true ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;

    /// <summary>
    /// Applies change when the handle is valid.
    /// </summary>
    public static RESULT Change<T>(T? handle, Action<T> change) where T : Handle
    {
        lock (Sync)
        {
            if (handle?.Alive == true)
            {
                change(handle);
            }

            return Check(handle);
        }
    }

    /// <summary>
    /// Reads through a valid handle; an invalid one gives empty.
    /// </summary>
    public static RESULT Read<T, TValue>(T? handle, Func<T, TValue> read, TValue empty, out TValue value) where T : Handle
    {
        lock (Sync)
        {
            value = handle?.Alive == true ? read(handle) : empty;
            return Check(handle);
        }
    }
}

internal sealed class StudioState : Handle
{
    public readonly List<BankState> Banks = new();
    public readonly Dictionary<string, BusState> Buses = new();
    public readonly Dictionary<string, DescriptionState> Events = new();

    public override bool Alive => !Released;
}

internal abstract class StudioObject : Handle
{
    protected StudioObject(StudioState studio)
    {
        Studio = studio;
    }

    public StudioState Studio { get; }

    public override bool Alive => !Released && !Studio.Released;
}

internal sealed class BankState(StudioState studio, string path) : StudioObject(studio)
{
    public string Path { get; } = path;
}

internal sealed class BusState(StudioState studio) : StudioObject(studio)
{
    public float Volume = 1;
    public bool Mute;
    public bool Paused;
}

internal sealed class DescriptionState(StudioState studio, string path) : StudioObject(studio)
{
    public string Path { get; } = path;
    public readonly List<InstanceState> Instances = new();
}

internal sealed class InstanceState(DescriptionState description) : StudioObject(description.Studio)
{
    public DescriptionState Description { get; } = description;
    public bool Playing;
    public long StartedAt;
}
