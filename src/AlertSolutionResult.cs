public struct AlertSolutionResult {
    public float rate;
    public float rateBySequence;
    public float rateByQuality;
    public float rateByPriority;
    public float decreaseByPrice;
    public int sequenceOfFailures;
    public float randomValue;
    public bool result;
}
