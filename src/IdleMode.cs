/// <summary>
/// Spawn is 0, so an unset field behaves as Spawn. Add new modes after UserClick so existing
/// numbers stay the same.
/// </summary>
public enum IdleMode {
    /// <summary>
    /// 생성되고 한번만 실행됨. 생성되자마자 시작
    /// </summary>
    Spawn,
    /// <summary>
    /// 무한 반복
    /// </summary>
    Loop,
    /// <summary>
    /// 생성 후 한 번만 실행. 생성되지 않은 상태라면 생성하고 실행
    /// </summary>
    Once,
    /// <summary>
    /// 다른 동작을 하는 경우 리셋한 후 대기. 다른 동작이 끝나면 다시 대기 시작
    /// </summary>
    NoSuccessiveLoop,
    /// <summary>
    /// 생성 후부터 루프 실행 시작
    /// </summary>
    NotFirstLoop,
    /// <summary>
    /// 유저의 입력과 동시에 실행됨
    /// </summary>
    UserClick,
}
