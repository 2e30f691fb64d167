namespace zenmetor.Telbeto
{
}
