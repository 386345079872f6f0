using UnityEngine;

//for attachment responses
public struct AttachResult
{
    public bool Success;
    public AttachFailure FailureReason;

    //represent success
    public static AttachResult MakeSuccess() => new AttachResult { Success = true };

    //represent failure
    public static AttachResult MakeFailure(AttachFailure reason) => new AttachResult { Success = false, FailureReason = reason };

    public static implicit operator bool(AttachResult result) => result.Success;
}

//for movement responses
public struct MoveResult
{
    public bool Success;
    public MoveFailure FailureReason;

    //represent success
    public static MoveResult MakeSuccess() => new MoveResult { Success = true };

    //represent failure
    public static MoveResult MakeFailure(MoveFailure reason) => new MoveResult { Success = false, FailureReason = reason };

    public static implicit operator bool(MoveResult result) => result.Success;
}
