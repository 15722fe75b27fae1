/// <summary>
/// Two curve shapes; Logarithmic is fixed at 0 and Linear follows as 1.
/// </summary>
public enum CurveType
{
   Logarithmic = 0,
   Linear,
}
