/// <summary>
/// Adds nothing to GravityObject; only its type sets it apart.
/// </summary>
public class InvertedBlock : GravityObject {
}
