namespace OD5000Cli
{
}
