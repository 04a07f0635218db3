# Imports a base64 PKCS#12 certificate into the current user's personal store.
param([string]$Data, [string]$Password)
$certificate = New-Object System.Security.Cryptography.X509Certificates.X509Certificate2([Convert]::FromBase64String($Data), $Password, 'PersistKeySet')
$store = New-Object System.Security.Cryptography.X509Certificates.X509Store('My', 'CurrentUser')
$store.Open('ReadWrite')
$store.Add($certificate)
$store.Close()
