public struct AlertPointsResult {
    public int total;
    public float percent;
    public int result;
}
