#pragma warning disable 0649
