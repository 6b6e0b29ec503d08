/*
 * An immutable FMOD parameter setting: a parameter name and value, plus a flag for whether to skip
 * the parameter's seek speed when it is applied.
 */
namespace Calratec.Sound
{
    public struct FmodParameter
    {
        public readonly string ParameterName;
        public readonly float Value;
        public readonly bool IgnoreSeekSpeed;

        public FmodParameter(string parameterName, float value, bool ignoreSeekSpeed = false)
        {
            ParameterName = parameterName;
            Value = value;
            IgnoreSeekSpeed = ignoreSeekSpeed;
        }
    }
}
