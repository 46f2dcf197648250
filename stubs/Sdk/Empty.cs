namespace Sdk { }
