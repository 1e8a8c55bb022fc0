#!/usr/bin/env bash
# Instala, inicia e para o serviço SCR_Base_Inner_REP_Plus sob o Mono: o mono-service faz o papel
# do gerenciador de serviços do Windows.
# Uso: ./servico.sh instalar|iniciar|parar [pasta do exe; por padrão out/Bases/INNER]
set -euo pipefail
pasta=$(cd "${2:-$(dirname "$0")/out/Bases/INNER}" && pwd)
trava="$pasta/SCR_Base_Inner_REP_Plus.lock"
cd "$pasta"
case "${1:-}" in
  instalar)
    # O installutil do Mono só roda as classes que têm [RunInstaller(true)] nelas mesmas: o
    # ScrServiceInstaller do SCRBaseLib lê properties.xml e cria temp/ e keys/.
    EXEPATH="$pasta" mono /usr/lib/mono/4.5/installutil.exe SCRBaseLib.dll
    mkdir -p ../../Dados/Envio ../../Dados/Retorno
    ;;
  iniciar)
    # Sob o Mono, Application.ExecutablePath é o primeiro argumento, o mono-service.exe: o link
    # o põe na pasta do exe, de onde o código acha config.xml, logs/, temp/ e ../../Dados.
    ln -sf /usr/lib/mono/4.5/mono-service.exe mono-service.exe
    MONO_IOMAP=all nohup mono mono-service.exe -l:"$trava" -d:"$pasta" SCR_Base_Inner_REP_Plus.exe </dev/null >/dev/null 2>&1 &
    ;;
  parar)
    pid=$(cat "$trava")
    kill "$pid"
    while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
    ;;
  *)
    echo "uso: $0 instalar|iniciar|parar [pasta do exe]" >&2
    exit 2
    ;;
esac
