// The answers of a message box (MessageBoxResult.resultType) are ResultType values: the code
// compares one answer both with MessageBoxResultType.OK and with ResultType.OK, so the two names
// are one type.
global using MessageBoxResultType = ResultType;
