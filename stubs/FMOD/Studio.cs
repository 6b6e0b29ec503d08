// Stand-in for the FMOD Studio API, which no package registry serves: a silent engine that keeps
// the state the game sets and reads back. Banks hold no content here, so every "event:/" path
// names a silent 2D event and every "bus:/" path a bus. An event instance plays from start until
// it is stopped; its timeline runs on the clock. A released object's handle is no longer valid.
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
    public RESULT setAdvancedSettings(ADVANCEDSETTINGS settings)
    {
        lock (Handle.Sync)
        {
            return Handle.Check(_state);
        }
    }

    public RESULT getCoreSystem(out FMOD.System coreSystem)
    {
        coreSystem = default;
        lock (Handle.Sync)
        {
            return Handle.Check(_state);
        }
    }

    public RESULT initialize(int maxChannels, INITFLAGS studioFlags, FMOD.INITFLAGS flags, IntPtr extraDriverData)
    {
        lock (Handle.Sync)
        {
            return Handle.Check(_state);
        }
    }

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

    public RESULT getBankList(out Bank[] array)
    {
        lock (Handle.Sync)
        {
            array = _state?.Alive == true ? _state.Banks.Select(b => new Bank(b)).ToArray() : [];
            return Handle.Check(_state);
        }
    }

    public RESULT getBus(string path, out Bus bus)
    {
        bus = default;
        lock (Handle.Sync)
        {
            RESULT result = Handle.Check(_state);
            if (result != RESULT.OK)
            {
                return result;
            }

            if (!path.StartsWith("bus:/", StringComparison.Ordinal))
            {
                return RESULT.ERR_EVENT_NOTFOUND;
            }

            if (!_state!.Buses.TryGetValue(path, out BusState? state))
            {
                state = new BusState(_state);
                _state.Buses[path] = state;
            }

            bus = new Bus(state);
            return RESULT.OK;
        }
    }

    public RESULT getEvent(string path, out EventDescription description)
    {
        description = default;
        lock (Handle.Sync)
        {
            RESULT result = Handle.Check(_state);
            if (result != RESULT.OK)
            {
                return result;
            }

            if (!path.StartsWith("event:/", StringComparison.Ordinal))
            {
                return RESULT.ERR_EVENT_NOTFOUND;
            }

            if (!_state!.Events.TryGetValue(path, out DescriptionState? state))
            {
                state = new DescriptionState(_state, path);
                _state.Events[path] = state;
            }

            description = new EventDescription(state);
            return RESULT.OK;
        }
    }

    public RESULT setListenerAttributes(int listener, ATTRIBUTES_3D attributes)
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                _state.Listeners[listener] = attributes;
            }

            return Handle.Check(_state);
        }
    }

    public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                _state.Parameters[name] = value;
            }

            return Handle.Check(_state);
        }
    }

    public RESULT update()
    {
        lock (Handle.Sync)
        {
            return Handle.Check(_state);
        }
    }

    /// <summary>
    /// Ends the system: every bank, bus, event and instance handle from it stops being valid.
    /// </summary>
    public RESULT release()
    {
        lock (Handle.Sync)
        {
            RESULT result = Handle.Check(_state);
            if (result == RESULT.OK)
            {
                _state!.Released = true;
            }

            return result;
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

    public RESULT getPath(out string path)
    {
        lock (Handle.Sync)
        {
            path = _state?.Alive == true ? _state.Path : string.Empty;
            return Handle.Check(_state);
        }
    }

    /// <summary>
    /// Empty: a bank here holds no event.
    /// </summary>
    public RESULT getEventList(out EventDescription[] array)
    {
        array = [];
        lock (Handle.Sync)
        {
            return Handle.Check(_state);
        }
    }
}

public struct Bus
{
    private readonly BusState? _state;

    internal Bus(BusState state)
    {
        _state = state;
    }

    public RESULT getVolume(out float volume)
    {
        lock (Handle.Sync)
        {
            volume = _state?.Alive == true ? _state.Volume : 0;
            return Handle.Check(_state);
        }
    }

    public RESULT setVolume(float volume)
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                _state.Volume = volume;
            }

            return Handle.Check(_state);
        }
    }

    public RESULT getMute(out bool mute)
    {
        lock (Handle.Sync)
        {
            mute = _state?.Alive == true && _state.Mute;
            return Handle.Check(_state);
        }
    }

    public RESULT setMute(bool mute)
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                _state.Mute = mute;
            }

            return Handle.Check(_state);
        }
    }

    public RESULT getPaused(out bool paused)
    {
        lock (Handle.Sync)
        {
            paused = _state?.Alive == true && _state.Paused;
            return Handle.Check(_state);
        }
    }

    public RESULT setPaused(bool paused)
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                _state.Paused = paused;
            }

            return Handle.Check(_state);
        }
    }

    /// <summary>
    /// Stops every playing instance: events carry no routing here, so each bus reaches them all.
    /// A silent event has no fade-out, so both modes stop at once.
    /// </summary>
    public RESULT stopAllEvents(STOP_MODE mode)
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                foreach (InstanceState instance in _state.Studio.Events.Values.SelectMany(e => e.Instances))
                {
                    instance.Playing = false;
                }
            }

            return Handle.Check(_state);
        }
    }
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

    public RESULT getPath(out string path)
    {
        lock (Handle.Sync)
        {
            path = _state?.Alive == true ? _state.Path : string.Empty;
            return Handle.Check(_state);
        }
    }

    /// <summary>
    /// False: the events here have no spatializer.
    /// </summary>
    public RESULT is3D(out bool is3D)
    {
        is3D = false;
        lock (Handle.Sync)
        {
            return Handle.Check(_state);
        }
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

    public RESULT getInstanceList(out EventInstance[] array)
    {
        lock (Handle.Sync)
        {
            array = _state?.Alive == true ? _state.Instances.Select(i => new EventInstance(i)).ToArray() : [];
            return Handle.Check(_state);
        }
    }

    public RESULT releaseAllInstances()
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                foreach (InstanceState instance in _state.Instances)
                {
                    instance.Released = true;
                }

                _state.Instances.Clear();
            }

            return Handle.Check(_state);
        }
    }

    /// <summary>
    /// Nothing to unload: no sample data is ever loaded.
    /// </summary>
    public RESULT unloadSampleData()
    {
        lock (Handle.Sync)
        {
            return Handle.Check(_state);
        }
    }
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

    public RESULT start()
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                _state.Playing = true;
                _state.StartedAt = Environment.TickCount64;
            }

            return Handle.Check(_state);
        }
    }

    public RESULT stop(STOP_MODE mode)
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                _state.Playing = false;
            }

            return Handle.Check(_state);
        }
    }

    /// <summary>
    /// Ends the instance, playing or not; its handle stops being valid.
    /// </summary>
    public RESULT release()
    {
        lock (Handle.Sync)
        {
            RESULT result = Handle.Check(_state);
            if (result == RESULT.OK)
            {
                _state!.Released = true;
                _state.Description.Instances.Remove(_state);
            }

            return result;
        }
    }

    public RESULT getPlaybackState(out PLAYBACK_STATE state)
    {
        lock (Handle.Sync)
        {
            state = _state?.Alive == true && _state.Playing ? PLAYBACK_STATE.PLAYING : PLAYBACK_STATE.STOPPED;
            return Handle.Check(_state);
        }
    }

    /// <summary>
    /// Milliseconds since start while playing, else 0.
    /// </summary>
    public RESULT getTimelinePosition(out int position)
    {
        lock (Handle.Sync)
        {
            position = _state?.Alive == true && _state.Playing
                ? (int)Math.Min(int.MaxValue, Environment.TickCount64 - _state.StartedAt)
                : 0;
            return Handle.Check(_state);
        }
    }

    public RESULT setVolume(float volume)
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                _state.Volume = volume;
            }

            return Handle.Check(_state);
        }
    }

    public RESULT setPitch(float pitch)
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                _state.Pitch = pitch;
            }

            return Handle.Check(_state);
        }
    }

    public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false)
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                _state.Parameters[name] = value;
            }

            return Handle.Check(_state);
        }
    }

    public RESULT set3DAttributes(ATTRIBUTES_3D attributes)
    {
        lock (Handle.Sync)
        {
            if (_state?.Alive == true)
            {
                _state.Attributes = attributes;
            }

            return Handle.Check(_state);
        }
    }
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
}

internal sealed class StudioState : Handle
{
    public readonly List<BankState> Banks = new();
    public readonly Dictionary<string, BusState> Buses = new();
    public readonly Dictionary<string, DescriptionState> Events = new();
    public readonly Dictionary<string, float> Parameters = new();
    public readonly Dictionary<int, ATTRIBUTES_3D> Listeners = new();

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
    public float Volume = 1;
    public float Pitch = 1;
    public readonly Dictionary<string, float> Parameters = new();
    public ATTRIBUTES_3D Attributes;
    public bool Playing;
    public long StartedAt;
}
