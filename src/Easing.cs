/// <summary>
/// An easing curve: t is the step, b the start value, c the change, d the duration.
/// </summary>
public interface Easing
{
    float Calc(float t, float b, float c, float d);
}
