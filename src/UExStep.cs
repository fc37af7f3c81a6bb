using System;

[Serializable]
public class UExStep
{
}
