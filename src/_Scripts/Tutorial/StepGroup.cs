public enum StepGroup
{
    Uninitted,
    Zero,
    Greetings,
    PutFirstAndSecondTriangle,
    PutThirdTriangle,
    RotateRight,
    RotateLeft,
    TriangleAppear,
    ComboAndScoreExpls,
    UseHelp,
    UseUndo,
    UseErase,
    UseGarbage,
    FirstSeventh,
    FirstCombo,
    FirstExplosion,

    // The guided placements as GamePlayManager names them.
    PutSteps = PutFirstAndSecondTriangle,
    LastPutStep = PutThirdTriangle
}
