/// <summary>
/// Curve through added (position, height) points, read at any position up to Length.
/// </summary>
public interface UTIInterpolator
{
    void Add(float position, float height);
    float Interpolatate(float position);
    float Length { get; }
}
