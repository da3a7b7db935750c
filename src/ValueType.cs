/// <summary>
/// How an operator's amount applies: a fixed Value, or a Percent of the referenced value.
/// </summary>
public enum ValueType {
    Value,
    Percent
}
