# Removes the certificates with the given comma-separated serial numbers from the current user's personal store.
param([string]$SerialNumbers, [string]$Unused)
$store = New-Object System.Security.Cryptography.X509Certificates.X509Store('My', 'CurrentUser')
$store.Open('ReadWrite')
foreach ($serial in $SerialNumbers.Split(',')) {
    $store.RemoveRange($store.Certificates.Find('FindBySerialNumber', $serial, $false))
}
$store.Close()
